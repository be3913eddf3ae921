/*
 * Shows the room-dissolution vote dialog. Show starts a countdown from the message's time, then
 * Set renders who asked, whether this client may still vote, and the vote state of all four seats.
 * Self builds a single instance, and its LoadGame subscribes the countdown handler to
 * VelnetraSDK's tick event; the handler counts only while isDaojishi is true, which Show sets and
 * Hide clears. The agree and refuse buttons send 1 or 2 through send_3_40, the same codes the
 * player rows render as agreed and refused. A refusal message arms a three-second delayed hide
 * guarded by flg_needHide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace telrelia
{
	public class Ui_dand_jiesan : UIBase
	{
		#region 
		private static Ui_dand_jiesan self=null;
		public static void StaticHide ()
		{
			if (self != null) {
				self.Hide ();
			}
		}
		public static Ui_dand_jiesan Self {
			get {
				if (self == null) {
					self = new Ui_dand_jiesan ();
					self.LoadGame ();
				}
				return self;
			}
		}
		#endregion
        #region

		/// <summary>
		/// 申请详情
		/// </summary>
		private UILabel lb_details;
		/// <summary>
		/// 同意按钮
		/// </summary>
		private GameObject btn_ok;
		/// <summary>
		/// 拒绝按钮
		/// </summary>
		private GameObject btn_no;
		/// <summary>
		/// 等待
		/// </summary>
		private GameObject lb_wait;
		/// <summary>
		/// 时间显示
		/// </summary>
		private UILabel lb_time;

        private Ui_jiesanPlayerItem[] ui_jiesanPlayerItemArr = new Ui_jiesanPlayerItem[4];

        protected override void LoadGame()
		{
			formName = "dand_jiesan";
			base.LoadGame ();
			// Subscribed here, and LoadGame runs only from Self, so there is one subscription. It
			// stays attached while the dialog is hidden, and the handler simply does nothing then.
			VelnetraSDK.Self.OnTimeTickCount +=Self_OnTimeTickCount;
			//显示情况
			lb_details=this.TranSelf.FindChild("root/lb_details").GetComponent<UILabel>();
			//同意按钮
			btn_ok=this.TranSelf.FindChild("root/btn_ok").gameObject;
			UIEventListener.Get(btn_ok).onClick=this.OnClick_btn_ok;
			//拒绝按钮
			btn_no=this.TranSelf.FindChild("root/btn_no").gameObject;
			UIEventListener.Get(btn_no).onClick=this.OnClick_btn_no;
			//等待
			lb_wait=this.TranSelf.FindChild("root/lb_wait").gameObject;
			//时间显示
			lb_time = this.TranSelf.FindChild("root/lb_time").GetComponent<UILabel>();
            for (int i = 0; i < 4; i++)
            {
                // Rows are found under "playe0" to "playe3"; Set fills all four from PlayerArr
                // entries 0 to 3.
                ui_jiesanPlayerItemArr[i] = new Ui_jiesanPlayerItem(TranSelf.FindChild("root/player/playe" + i));
            }
		}
		private int beginTime;

		private bool isDaojishi;
		/// <summary>
		/// Runs on each VelnetraSDK tick. For example, starting from 3 the label reads 2s, 1s, then
		/// 0s, and the panel hides when the count reaches exactly 0.
		/// </summary>
		private void Self_OnTimeTickCount ()
		{
			if (isDaojishi) {
				beginTime--;
				if (beginTime == 0) {
					Hide();
				}
				lb_time.text = beginTime +"s";
			}
		}

		#endregion
		#region 界面操作层
		/// <summary>
		/// 单击同意按钮
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnClick_btn_ok (GameObject go)
		{

			// The first argument 1 is the agree code; the room id, the room index and this
			// client's seat are sent with it.
			HallMsg.Self.send_3_40(1,GlobalData.Self.currBF_id,GlobalData.Self.CurrBf_Room.bfidx,DeskHelper.Self.MySite);
		}
		/// <summary>
		/// 单击拒绝按钮
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnClick_btn_no (GameObject go)
		{
			HallMsg.Self.send_3_40(2,GlobalData.Self.currBF_id,GlobalData.Self.CurrBf_Room.bfidx,DeskHelper.Self.MySite);
		}
		/// <summary>
		/// 设置
		/// </summary>
		/// <param name="data">Data.</param>
		public void Set (Msg_3_40 data)
		{
			// resite is the seat of the player who asked, used as an index into PlayerArr.
			lb_details.text=string.Format("[884423]玩家[-][4D6EB4]{0}[-][884423]申请解散房间，请等待其他玩家选择。[-]",DeskHelper.Self.PlayerArr[data.resite].nick);
			// The requester never gets buttons and only sees the waiting label.
			if (data.resite == DeskHelper.Self.MySite) {
				btn_ok.SetActive(false);
				btn_no.SetActive(false);
				lb_wait.SetActive(true);
			} else if (DeskHelper.Self.MySite > -1) {
				// A seated player (MySite above -1) gets buttons only while their own state is
				// still 0, and sees the waiting label after voting. A client with MySite of -1
				// keeps whatever button state was last set.
				if (data.stateArr [DeskHelper.Self.MySite] == 0) {
					//等待选择
					btn_ok.SetActive(true);
					btn_no.SetActive(true);
					lb_wait.SetActive(false);
				} else {
					btn_ok.SetActive(false);
					btn_no.SetActive(false);
					lb_wait.SetActive(true);
				}
			}
		    for (int i = 0; i < 4; i++)
            {
                // stateArr values 0, 1 and 2 show the waiting, agreed and refused marks in each
                // row.
                ui_jiesanPlayerItemArr[i].Set(DeskHelper.Self.PlayerArr[i], data.stateArr[i]);
            }

            // opt 2 (a refusal) arms the flag and starts WaitHide. opt 0 clears the flag, so a new
            // request arriving within the three seconds cancels the pending hide; other opt values
            // leave the flag as it is.
            if (data.opt == 2)
			{
				flg_needHide=true;
				//拒绝解散房间
				VelnetraSDK.Self.StartCoroutine(WaitHide(data.optSite));
			}
            else if (data.opt == 0)
            {
                flg_needHide = false;
            }
		}

		private bool flg_needHide;

		private IEnumerator WaitHide (sbyte optSite)
		{
			yield return new WaitForSeconds (3);
			// Checked after the delay so a later message with opt 0 can still cancel the hide;
			// optSite names the refusing player in the tip.
			if (flg_needHide)
            {
                Hide ();
                Ui_hall_Tip.Self.Show(string.Format("由于玩家[4D6EB4]{0}[-]拒绝，房间解散失败，游戏继续。", DeskHelper.Self.PlayerArr[optSite].nick), 1, null);
            }
		}

		/// <summary>
		/// 显示
		/// </summary>
		/// <param name="data">Data.</param>
		public void Show (Msg_3_40 data)
		{
			base.Show ();
			// The count is set and shown before isDaojishi turns on, so the first tick displays
			// one less than data.time.
			beginTime = data.time;
			lb_time.text = beginTime +"s";
			isDaojishi = true;
			Set (data);
		}
		/// <summary>
		/// 隐藏
		/// </summary>
		public override void Hide ()
		{
			// Clearing isDaojishi first stops the tick handler from counting or hiding again while
			// the dialog is closed.
			isDaojishi = false;
			base.Hide ();
		}
		#endregion
        #region 其他玩家项
        private class Ui_jiesanPlayerItem
        {
            private GameObject objSelf;
            private UITexture texture_Head;
            private UILabel lb_name;
            private GameObject obj_ok;
            private GameObject obj_no;
            private GameObject obj_wait;
            public Ui_jiesanPlayerItem(Transform trs)
            {
                objSelf = trs.gameObject;
                texture_Head = trs.FindChild("sp_head").GetComponent<UITexture>();
                lb_name = trs.FindChild("lb_name").GetComponent<UILabel>();
                obj_ok = trs.FindChild("lb_ok").gameObject;
                obj_no = trs.FindChild("lb_no").gameObject;
                obj_wait = trs.FindChild("lb_wait").gameObject;
            }

            public void Set(GameUserInfo tmpUinfo, SByte type)
            {
                StreamHelper.Self.SetHeadImg(texture_Head, tmpUinfo);
                lb_name.text = tmpUinfo.nick;
                obj_ok.SetActive(false);
                obj_no.SetActive(false);
                obj_wait.SetActive(false);
                // All three marks are turned off first, so exactly one shows for 0, 1 or 2 and
                // none shows for any other value.
                switch (type)
                {
                    case 0:
                        obj_wait.SetActive(true);
                        break;
                    case 1:
                        obj_ok.SetActive(true);
                        break;
                    case 2:
                        obj_no.SetActive(true);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
