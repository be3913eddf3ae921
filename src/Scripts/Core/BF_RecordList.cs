/*
 * Maps room numbers, kept as strings, to their records. HallMsg stores each record it receives
 * here under its room id, replacing any record already there.
 */
using System.Collections.Generic;

namespace telrelia
{
    /// <summary>
    /// 房间战绩，按房间号
    /// </summary>
    public class BF_RecordList
    {
        public Dictionary<string, BF_Record> arr = new Dictionary<string, BF_Record>();
    }
}
