/*
 * Plays back one recorded round of a four-seat tile game from stored bytes. Replayer decodes the
 * round's byte record into a ReplayData, then BeginReplay sets up the desk and UI and starts the
 * run coroutine on ReplaySDK. run is a frame-by-frame state machine. Each active state first sets
 * currRunState to Locked and starts an animation coroutine, and that coroutine sets the state back
 * to oper when it finishes, so recorded operations play one after another. The flow goes from
 * dealing (fapai), to each operation in operList from index 53, to revealing hands and leftover
 * tiles (daopai), and then to end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace telrelia
{
    /// <summary>
    /// Replays a recorded round. All playback progress lives in these fields and is shared by the
    /// coroutines started below.
    /// </summary>
    public class ReplayMessge : IGameReplay
    {

        /// <summary>
        /// Key into GlobalData.Self.CurrRecordArr.arr for the record being replayed.
        /// </summary>
        public string currBfid = string.Empty;
        public ReplayData replayData;
        public BF_Record currbf_Record;
        /// <summary>
        /// Index of the round inside the record's replayData byte arrays, also passed to the UI as
        /// the current round.
        /// </summary>
        public int currju;
        /// <summary>
        /// Read by run each frame. Coroutines write oper, daopai or end here to hand control back.
        /// </summary>
        private runStata currRunState;

        /// <summary>
        /// Running per-seat score shown during playback. Replayer points it at
        /// replayData.beginjifen, so additions in laterPiaofen also change that array.
        /// </summary>
        private int[] currdefen = new int[4];

        /// <summary>
        /// Next operList index to play. It is set to 53 once dealing finishes, because the first 53
        /// entries are the dealt tiles.
        /// </summary>
        private int currOperIdx;
        /// <summary>
        /// Players indexed by seat (0..3), filled in BeginReplay and used for voice choice and
        /// score display.
        /// </summary>
        private user_Record[] tmpUserArr;
        public ReplayMessge()
        {
        }

        /// <summary>
        /// Decodes round callcurrju of record callBfid and starts playback. The stream is read
        /// strictly in order, so any change to field sizes or order must match the recorded format
        /// exactly.
        /// </summary>
        public void Replayer(string callBfid, int callcurrju)
        {
            // ReplaySDK hosts every coroutine started here, and Unity cannot start a coroutine on
            // an inactive GameObject, so it is activated first.
            ReplaySDK.Self.gameObject.SetActive(true);
            this.currBfid = callBfid;
            currju = callcurrju;
            currbf_Record = GlobalData.Self.CurrRecordArr.arr[callBfid];
            byte[] recordBytes = GlobalData.Self.CurrRecordArr.arr[callBfid].replayData[callcurrju];
            MessageDate message = new MessageDate();
            message.InitMessageHead(1, 1, 4096, 0, 0);
            // The raw record is copied into a message buffer and then read back field by field
            // with the Read methods.
            message.WriteDate(recordBytes);
            this.replayData = new ReplayData();
            // The stream starts with a 64-bit value and a 16-bit value that are not kept, then the
            // end type and the round count as signed bytes.
            long n64_time = message.ReadInt64();
            short n16_index = message.ReadInt16();
            this.replayData.end_type = message.ReadSByte();
            this.replayData.maxJu = message.ReadSByte();
            // Four dice values. Replay_Fapai passes all four on, while the dice animation uses
            // only the first two.
            for (int i = 0; i < 4; i++)
            {
                this.replayData.saizi[i] = message.ReadSByte();
            }
            this.replayData.zhuangsite = message.ReadSByte();
            // A count byte followed by that many tile bytes, which are consumed here without being
            // stored.
            int handscount = message.ReadSByte();
            for (int i = 0; i < handscount; i++)
            {
                sbyte handpaival = message.ReadSByte();
            }

            // Starting scores for seats 0..3, followed by final scores in the same order.
            for (int i = 0; i < 4; i++)
            {
                this.replayData.beginjifen[i] = message.ReadInt32();
            }

            for (int i = 0; i < 4; i++)
            {
                this.replayData.endjifen[i] = message.ReadInt32();
            }
            // Operation list: a 16-bit count, then five single-byte reads per operation (tile
            // value, tile index, operation code, seat, hold).
            Int16 operCount = message.ReadInt16();
            for (int i = 0; i < operCount; i++)
            {
                sbyte paival;
                short paiindex;
                sbyte oper;
                sbyte site;
                sbyte hold;
                paival = message.ReadSByte();
                paiindex = message.ReadByte();
                oper = message.ReadSByte();
                site = message.ReadSByte();
                hold = message.ReadSByte();
                this.replayData.operList.Add(new Reconnect_oper(paival, paiindex, oper, site, hold));
            }

            // Tiles left on the wall: a 16-bit count, then a value byte and a 16-bit index per
            // tile. The seat is -1 because these tiles belong to no player.
            Int16 leftcount = message.ReadInt16();
            for (int i = 0; i < leftcount; i++)
            {
                this.replayData.leftArr.Add(new IndexPai(-1, message.ReadSByte(), message.ReadInt16()));
            }
            // One byte counts the score-change groups. Each group holds four pairs of a seat byte
            // and a 32-bit change, and the change is stored by position j while the seat byte only
            // advances the stream.
            byte piaofencount = message.ReadByte();
            for (int i = 0; i < piaofencount; i++)
            {
                int[] changefen = new int[4] { 0, 0, 0, 0 };
                for (int j = 0; j < 4; j++)
                {
                    sbyte site = message.ReadSByte();
                    changefen[j] = message.ReadInt32();
                }

                this.replayData.changefenArr.Add(changefen);
            }
            // A single block of four interleaved pairs (gang change, hu change), one pair per
            // seat. Each of the two lists therefore gets exactly one array, which laterPiaofen
            // reads at the given index.
            int[] changegangfen1 = new int[4] { 0, 0, 0, 0 };
            int[] changehufen1 = new int[4] { 0, 0, 0, 0 };
            for (int j = 0; j < 4; j++)
            {
                changegangfen1[j] = message.ReadInt32();
                changehufen1[j] = message.ReadInt32();
            }
            this.replayData.changegangfenArr.Add(changegangfen1);
            this.replayData.changehufenArr.Add(changehufen1);
            // The winner block is present only when the result type is HU: winning seat, 64-bit hu
            // type, paoSite, then a UTF-8 name prefixed by its byte length.
            this.replayData.operType = (_PaiOper)message.ReadSByte();
            if (this.replayData.operType == _PaiOper.HU)
            {
                this.replayData.site = message.ReadSByte();
                this.replayData.hutype = message.ReadInt64();
                this.replayData.paoSite = message.ReadSByte();
                int pNameLen = message.ReadByte();
                this.replayData.strName = message.ReadUTf8String(pNameLen);
            }
            // Shares the array rather than copying it, so the running scores start from the
            // starting scores.
            currdefen = this.replayData.beginjifen;
            this.BeginReplay();
        }

        /// <summary>
        /// Switches the client into replay mode, hides the hall panels, resets the desk helpers and
        /// seats the viewer from the record before playback begins.
        /// </summary>
        public void BeginReplay()
        {
            // run loops only while IsReplay is true, so clearing it elsewhere stops playback.
            GlobalData.Self.IsReplay = true;
            Ui_hall_JoinRoom.StaticHide();
            Ui_hall_main.StaticHide();
            Ui_hall_Record.StaticHide();
            Ui_hall_RecordDetails.StaticHide();
            _EffectHelper.Init();
            DeskHelper.Self.Init();
            Ui_game_Replaypause.Self.Show();

            // The viewer's seat comes from the record's user map, keyed by the logged-in uid as a
            // string, and is then passed to DeskRotate.
            DeskHelper.Self.MySite = currbf_Record.uarr[GlobalData.Self.LoginUserInfo.uid.ToString()].site;
            GameSDK.Self.G_Init();
            GameSDK.Self.DeskRotate(DeskHelper.Self.MySite, false);
            SoundHelper.Self.CurrSoundValBack = 0.2f;
            SoundHelper.Self.SmoothBackSound(1.0f, 1.0f);
            Ui_game_Main.Self.ShowReplay(currbf_Record, currju, replayData.maxJu);
            // Rebuilds the seat-indexed player array. Each user's site must be 0..3, and two users
            // with the same site leave only the later one.
            tmpUserArr = new user_Record[4];
            foreach (user_Record user in currbf_Record.uarr.Values)
            {
                tmpUserArr[user.site] = user;
            }

            Ui_dand_user.Self.ShowReplay(tmpUserArr, replayData.zhuangsite, replayData.beginjifen);
            // Playback starts with dealing, which run picks up on its next pass.
            currRunState = runStata.fapai;

            ReplaySDK.Self.StartCoroutine(run());
        }

        /// <summary>
        /// Runs once per frame. While paused it waits without advancing. Each active state sets
        /// Locked first, so later frames do nothing until the started coroutine writes a new state.
        /// </summary>
        System.Collections.IEnumerator run()
        {
            while (GlobalData.Self.IsReplay)
            {
                while (Ui_game_Replaypause.Self.isPause)
                {
                    yield return 1;
                }
                switch (currRunState)
                {
                    // Waiting for an animation coroutine to finish.
                    case runStata.Locked:
                        {
                            break;
                        }
                    case runStata.fapai:
                        {
                            currRunState = runStata.Locked;
                            Replay_Fapai();
                            break;
                        }
                    case runStata.daopai:
                        {
                            currRunState = runStata.Locked;
                            ReplaySDK.Self.StartCoroutine(playDaopaiAni());
                            break;
                        }
                    // Plays one operation per unlock. Once operList is used up it switches to
                    // daopai in the same pass, and run handles that on the next frame.
                    case runStata.oper:
                        {
                            currRunState = runStata.Locked;
                            if (currOperIdx < replayData.operList.Count)
                            {
                                Replay_oper(replayData.operList[currOperIdx]);
                                currOperIdx++;
                            }
                            else
                            {
                                currRunState = runStata.daopai;
                            }
                            break;
                        }
                    // The state stays Locked after this, and the loop keeps idling until IsReplay
                    // is cleared. end_type 1 shows nothing, while 2 and 3 each show a different
                    // 3-second effect.
                    case runStata.end:
                        {
                            currRunState = runStata.Locked;
                            switch (replayData.end_type)
                            {
                                case 1:
                                    {
                                        break;
                                    }
                                case 2:
                                    {
                                        _EffectHelper.Self.ReplayShowEffect(0, EffectNameIndex.Huang, 3.0f);
                                        break;
                                    }
                                case 3:
                                    {
                                        _EffectHelper.Self.ReplayShowEffect(0, EffectNameIndex.liu, 3.0f);
                                        break;
                                    }
                                default:
                                    break;
                            }
                            break;
                        }
                    default: break;
                }
                yield return 1;
            }
            yield break;
        }

        /// <summary>
        /// Takes operList entries 0..52 as the dealt tiles (13 for each of four seats plus one, 53
        /// in all), so the record must hold at least 53 operations. It sets the dice and hands,
        /// then starts the deal animation.
        /// </summary>
        public void Replay_Fapai()
        {
            List<IndexPai> paiArr = new List<IndexPai>();
            for (int i = 0; i < 53; i++)
            {
                sbyte site = replayData.operList[i].site;
                sbyte pai_val = replayData.operList[i].pai_val;
                short pai_index = replayData.operList[i].pai_index;
                paiArr.Add(new IndexPai(site, pai_val, pai_index));
            }

            _DeskPai.Self.SetSaiziArr(replayData.zhuangsite, replayData.saizi);
            _HandsPai.Self.Replay_SetPlayerHandsPai(replayData.zhuangsite, paiArr);
            ReplaySDK.Self.StartCoroutine(playFapaiAni(paiArr));
        }

        /// <summary>
        /// Deals three rounds of four tiles to each seat, starting with the dealer, for 48 tiles in
        /// all. The slot arguments are 1, 5 and 9 for the three rounds. After twelve turns
        /// nowPlayerIndex is back at the dealer.
        /// </summary>
        System.Collections.IEnumerator playFapaiAni(List<IndexPai> paiArr)
        {
            float aniDeltaTime = 0.1f;
            yield return new WaitForSeconds(1f);
            Desk.Self.deskAni.Play();
            SoundHelper.Self.PlaySound("begin", 3, 1f, 1.5f);
            yield return new WaitForSeconds(0.5f);
            _DeskPai.Self.Show();
            Desk.Self.HideGlass();
            yield return new WaitForSeconds(1.5f);
            Desk.Self.ReplayPlaySaizi(replayData.saizi[0], replayData.saizi[1], 1.3f);
            yield return new WaitForSeconds(2f);
            short nowPaiIdx = 0;
            sbyte nowPlayerIndex = replayData.zhuangsite;
            for (int round = 0; round < 3; round++)
            {
                for (sbyte i = 0; i < 4; i++)
                {
                    for (int fapaiNum = 0; fapaiNum < 4; fapaiNum++)
                    {
                        _DeskPai.Self.Fapai(paiArr[nowPaiIdx].paiIndex);
                        nowPaiIdx++;
                    }

                    _HandsPai.Self.RePlay_Fapai(nowPlayerIndex, (round * 4 + 1), 4);
                    nowPlayerIndex = (sbyte)((nowPlayerIndex + 1) % 4);
                    yield return new WaitForSeconds(aniDeltaTime);
                }
            }
            // Entry 48 goes to its own seat at slot 13, and entry 52 goes to its own seat at slot
            // 0. Entries 49..51 then go one each to the three seats after the dealer, also at slot
            // 13. With dealer 2 those seats are 3, 0 and 1.
            _DeskPai.Self.Fapai(paiArr[nowPaiIdx].paiIndex);
            _DeskPai.Self.Fapai(paiArr[nowPaiIdx + 4].paiIndex);
            _HandsPai.Self.RePlay_Fapai(paiArr[nowPaiIdx].playerSite, 13, 1);
            _HandsPai.Self.RePlay_Fapai(paiArr[nowPaiIdx + 4].playerSite, 0, 1);
            nowPaiIdx++;
            nowPlayerIndex = (sbyte)((nowPlayerIndex + 1) % 4);
            yield return new WaitForSeconds(aniDeltaTime);

            for (int i = 0; i < 3; i++)
            {
                _DeskPai.Self.Fapai(paiArr[nowPaiIdx].paiIndex);
                nowPaiIdx++;

                _HandsPai.Self.RePlay_Fapai(nowPlayerIndex, 13, 1);
                nowPlayerIndex = (sbyte)((nowPlayerIndex + 1) % 4);
                yield return new WaitForSeconds(aniDeltaTime);
            }
            yield return new WaitForSeconds(1f);
            Desk.Self.ShowGlass();
            // Every hand is sorted once dealing ends, and then operations resume at index 53.
            for (sbyte i = 0; i < 4; i++)
            {
                _HandsPai.Self.RePlay_SortHandsPai(i, false);
            }
            yield return new WaitForSeconds(1f);
            currOperIdx = 53;
            currRunState = runStata.oper;
            yield break;
        }

        /// <summary>
        /// Plays one recorded operation. Draws (FAPAI_2, HAIDILAO) go to G_Qipai. SUANFEN2 skips
        /// the highlight and voice. Any other operation highlights the acting seat and plays a
        /// voice chosen from that seat's tsex, passing replayData.hutype only for HU.
        /// </summary>
        public void Replay_oper(Reconnect_oper tmpoper)
        {
            if (tmpoper.oper == _PaiOper.FAPAI_2 || tmpoper.oper == _PaiOper.HAIDILAO)
            {
                G_Qipai(tmpoper);
                return;
            }
            else if (tmpoper.oper == _PaiOper.SUANFEN2)
            {

            }
            else
            {
                DeskData.Self.CurrPaiVal = tmpoper.pai_val;
                Desk.Self.ShowOperLight(tmpoper.site);
                Ui_dand_user.Self.ShowOperLight(tmpoper.site);
                if (tmpoper.oper != _PaiOper.HU)
                {
                    _SoundHelper.Self.Replay_PlayOper(tmpUserArr[tmpoper.site].tsex, tmpoper.oper, tmpoper.pai_val, 0);
                }
                else
                {
                    _SoundHelper.Self.Replay_PlayOper(tmpUserArr[tmpoper.site].tsex, tmpoper.oper, tmpoper.pai_val, replayData.hutype);
                }
            }
            // Each case either starts a coroutine that later sets the state to oper, or sets oper
            // directly when there is no timed animation.
            switch (tmpoper.oper)
            {
                case _PaiOper.CHUPAI:
                    {
                        ReplaySDK.Self.StartCoroutine(playDapaiAni(tmpoper.site, tmpoper.pai_val, false));
                        break;
                    }
                case _PaiOper.CHI_L:
                case _PaiOper.CHI_M:
                case _PaiOper.CHI_R:
                case _PaiOper.PENG:
                case _PaiOper.MGANG:
                case _PaiOper.BGANG:
                case _PaiOper.AGANG:
                    {
                        ReplaySDK.Self.StartCoroutine(playOperAni(tmpoper.site, tmpoper.oper, tmpoper.pai_val));
                        break;
                    }
                case _PaiOper.PIZIG:
                case _PaiOper.LAIZIG:
                case _PaiOper.BUHUA:
                    {
                        ReplaySDK.Self.StartCoroutine(playLzgangAni(tmpoper.site, tmpoper.oper, tmpoper.pai_val));
                        break;
                    }
                // The seat is marked as ting before the discard, so playDapaiAni sorts that hand
                // with false.
                case _PaiOper.TING:
                    {
                        DeskData.Self.isTingpai[tmpoper.site] = true;
                        ReplaySDK.Self.StartCoroutine(playDapaiAni(tmpoper.site, tmpoper.pai_val, true));
                        break;
                    }
                case _PaiOper.HU:
                    {
                        _HandsPai.Self.Replay_PlayerHuAni(tmpoper.site, tmpoper.pai_val);
                        _PaiArr.ReColor();
                        _PaiArr.UnLockColor();
                        _EffectHelper.Self.HideCurrDachu();
                        currRunState = runStata.oper;
                        break;
                    }
                case _PaiOper.ZHAHU:
                    {
                        _PaiArr.ReColor();
                        currRunState = runStata.oper;
                        break;
                    }
                case _PaiOper.SUANFEN:
                case _PaiOper.CHAHUAZHU:
                    {
                        currRunState = runStata.oper;
                        break;
                    }
                case _PaiOper.SUANFEN2:
                    {
                        // The operation's hold byte selects which score-change group to apply.
                        ReplaySDK.Self.StartCoroutine(laterPiaofen(tmpoper.hold));
                        break;
                    }
                default: break;
            }
        }

        /// <summary>
        /// Discard animation, also used for TING with turnRound true. It waits 0.1s, re-sorts the
        /// hand (true unless the seat is ting), waits 1s and then unlocks run.
        /// </summary>
        public System.Collections.IEnumerator playDapaiAni(sbyte playerSite, sbyte val, bool turnRound)
        {
            DeskData.Self.CurrPaiVal = val;
            _HandsPai.Self.Replay_Chupai(playerSite, val);
            _DachuPai.Self.Replay_Chupai(playerSite, val, turnRound);
            yield return new WaitForSeconds(0.1f);
            if (!DeskData.Self.isTingpai[playerSite])
            {
                _HandsPai.Self.RePlay_SortHandsPai(playerSite, true);
            }
            else
            {
                _HandsPai.Self.RePlay_SortHandsPai(playerSite, false);
            }
            yield return new WaitForSeconds(1f);
            currRunState = runStata.oper;
            yield break;
        }

        /// <summary>
        /// Chi, peng and gang animation: it shows the effect, removes the tiles from the hand,
        /// shows the meld and re-sorts. For every kind except BGANG the current discard is also
        /// hidden.
        /// </summary>
        System.Collections.IEnumerator playOperAni(sbyte playerSite, _PaiOper oper, sbyte pai)
        {
            _EffectHelper.Self.ShowOperEffect(playerSite, oper);
            _HandsPai.Self.RePlay_HideOperPai(playerSite, oper, pai);
            _CpgPai.Self.RePlayShowOper(playerSite, oper, pai, true);
            _HandsPai.Self.RePlay_SortHandsPai(playerSite, false);
            if(oper != _PaiOper.BGANG)
            {
                _DachuPai.Self.Hide();
            }
            yield return new WaitForSeconds(1f);
            currRunState = runStata.oper;
            yield break;
        }

        /// <summary>
        /// Follows the same order as playOperAni but shows the tile through _BuhuaPai, with no
        /// effect and no discard hiding.
        /// </summary>
        System.Collections.IEnumerator playLzgangAni(sbyte playerSite, _PaiOper oper, sbyte pai)
        {
            _HandsPai.Self.RePlay_HideOperPai(playerSite, oper, pai);
            _BuhuaPai.Self.ShowOper(playerSite, oper, pai);
            _HandsPai.Self.RePlay_SortHandsPai(playerSite, false);
            yield return new WaitForSeconds(1f);
            currRunState = runStata.oper;
            yield break;
        }

        /// <summary>
        /// Draw step: highlights the seat, clears the current discard reference, and animates
        /// taking tile pai_index off the wall.
        /// </summary>
        public void G_Qipai(Reconnect_oper tmpoper)
        {
            DeskData.Self.CurrPaiVal = tmpoper.pai_val;
            Desk.Self.ShowOperLight(tmpoper.site);
            Ui_dand_user.Self.ShowOperLight(tmpoper.site);
            _PaiArr.CurrDachuPai = null;
            ReplaySDK.Self.StartCoroutine(playQipaiAni(tmpoper.site, tmpoper.oper, tmpoper.pai_val, tmpoper.pai_index));
        }
        System.Collections.IEnumerator playQipaiAni(sbyte playerSite, _PaiOper oper, sbyte pai, short paiidx)
        {
            if (oper == _PaiOper.FAPAI_2 || oper == _PaiOper.HAIDILAO)
            {
                _DeskPai.Self.Fapai(paiidx);
                _HandsPai.Self.RePlay_Qipai(playerSite, oper, pai);
            }
            else if (oper == _PaiOper.MGANG || oper == _PaiOper.BGANG || oper == _PaiOper.AGANG)
            {
                _DeskPai.Self.Fapai(paiidx);
                _HandsPai.Self.RePlay_Qipai(playerSite, oper, pai);
            }
            yield return new WaitForSeconds(1f);
            currRunState = runStata.oper;
            yield break;
        }

        /// <summary>
        /// Round-end reveal. The winner's hand (CurrHuSite) goes first, then the other seats.
        /// Leftover wall tiles are then placed one per frame, round-robin, into discard areas
        /// starting with the seat after the winner. With CurrHuSite 1 the first tile goes to seat
        /// 2, and with -1 it goes to seat 0.
        /// </summary>
        System.Collections.IEnumerator playDaopaiAni()
        {
            yield return new WaitForSeconds(0.5f);
            if (DeskData.Self.CurrHuSite > -1)
            {
                _HandsPai.Self.Replay_PlayEnd(DeskData.Self.CurrHuSite, true);
            }
            yield return new WaitForSeconds(0.5f);
            for (sbyte i = 0; i < 4; i++)
            {
                if (i != DeskData.Self.CurrHuSite)
                {
                    _HandsPai.Self.Replay_PlayEnd(i, false);
                }
            }
            yield return new WaitForSeconds(0.5f);
            sbyte currsite = (sbyte)((DeskData.Self.CurrHuSite + 1) % 4);
            foreach (IndexPai tmppai in replayData.leftArr)
            {
                _DeskPai.Self.Fapai(tmppai.paiIndex);
                _DachuPai.Self.PlayEnd(currsite, tmppai.paiVal);
                currsite = (sbyte)((currsite + 1) % 4);
                yield return 1;
            }
            yield return new WaitForSeconds(1f);
            currRunState = runStata.end;
            yield break;
        }

        /// <summary>
        /// Applies score-change group piaofenidx. It adds the hu and gang changes for each seat to
        /// currdefen, refreshes the score panel, labels seats for an HU result and shows the
        /// per-seat changes. It unlocks run after 1s and hides the change labels 2s later, while
        /// playback has already moved on.
        /// </summary>
        System.Collections.IEnumerator laterPiaofen(sbyte piaofenidx)
        {
            if (replayData.changefenArr.Count > 0)
            {
                int[] changefen = replayData.changehufenArr[piaofenidx];
                int[] changegangfen = replayData.changegangfenArr[piaofenidx];
                for (int i = 0; i < 4; i++)
                {
                    currdefen[i] += changefen[i];
                    currdefen[i] += changegangfen[i];
                }

                SoundHelper.Self.PlaySound("getcoin2", 3, 1f, 1.5f);
                Ui_dand_user.Self.ShowReplay(tmpUserArr, replayData.zhuangsite, currdefen);

                if (replayData.operType == _PaiOper.HU)
                {
                    // The label depends on whether the winning seat equals paoSite. The winner's
                    // seat shows strName, and paoSite shows huopt only when it is a different
                    // seat.
                    string huopt = (replayData.site == replayData.paoSite) ? "自摸" : "点炮";
                    for (sbyte i = 0; i < 4; i++)
                    {
                        if (replayData.site == i)
                        {
                            Ui_dand_user.Self.ShowPiaoHuType(i, replayData.strName);
                        }
                        else if (replayData.paoSite == i)
                        {
                            Ui_dand_user.Self.ShowPiaoHuType(i, huopt);
                        }
                    }
                }

                for (sbyte i = 0; i < 4; i++)
                {
                    Ui_dand_user.Self.ShowPiaofen(i, changefen[i], changegangfen[i]);
                }
            }

            yield return new WaitForSeconds(1f);
            currRunState = runStata.oper;
            yield return new WaitForSeconds(2f);
            Ui_dand_user.Self.HidePiaofen();
        }
    }

    /// <summary>
    /// Decoded round record filled by Replayer. The per-seat arrays are indexed 0..3.
    /// </summary>
    public class ReplayData
    {
        public sbyte end_type;
        public sbyte maxJu;
        public sbyte[] saizi = new sbyte[4];
        public int[] beginjifen = new int[4];
        public int[] endjifen = new int[4];
        /// <summary>
        /// Stays -1 until it is read from the record.
        /// </summary>
        public sbyte zhuangsite = -1;
        public List<sbyte>[] handsArr = new List<sbyte>[4];
        /// <summary>
        /// Score-change groups. changegangfenArr and changehufenArr each get a single entry from
        /// Replayer.
        /// </summary>
        public List<int[]> changefenArr = new List<int[]>();
        public List<int[]> changegangfenArr = new List<int[]>();
        public List<int[]> changehufenArr = new List<int[]>();
        public List<Reconnect_oper> operList = new List<Reconnect_oper>();
        public List<IndexPai> leftArr = new List<IndexPai>();
        /// <summary>
        /// Result type read at the end of the record. Only HU also fills site, hutype, paoSite and
        /// strName.
        /// </summary>
        public _PaiOper operType = _PaiOper.NULL;
        public sbyte site;
        public sbyte paoSite = -1;
        public long hutype;
        public string strName = string.Empty;
        public ReplayData()
        {
        }
    }
}
