/*
 * Runs the client side of a four-seat tile game round. A lazily created singleton wires room,
 * login, tick and hand-tile events in LoadGame. Server callbacks such as G_Begin, G_Qipai, G_Oper,
 * G_OperRet and G_Reconnect become writes to the shared DeskData and DeskHelper state, then
 * updates to the tile views and UI panels. Animations run as coroutines on GameIEn or VelnetraSDK,
 * so state is written before a coroutine starts and is read again when it resumes. G_Init must run
 * before a round, because it recreates CurrAiPlayer, which the selection, operation and deal paths
 * dereference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace telrelia
{
    public class GameSDK:IGameSDK
    {
		/// <summary>
		/// Null until G_Init builds it for MySite. It holds the local hand counts (HandsPai) and
		/// the candidate operation lists that the option panel and AskHuCallBack work on.
		/// </summary>
		public _AiPlayer CurrAiPlayer = null;
        /// <summary>
        /// True from G_Begin until playFapaiAni finishes dealing; G_SetLeft skips the end-of-round
        /// reveal animation while it is set.
        /// </summary>
        public bool IsFaPaiAni = false;

        /// <summary>
        /// Private, so the only instance is the one created by Self.
        /// </summary>
        private GameSDK()
        {
        }

        private static GameSDK self = null;
        public static GameSDK Self
        {
            get
            {
                // Created on first access; no locking is done.
                if (self == null)
                {
                    self = new GameSDK();
                }
                return self;
            }
        }

		/// <summary>
		/// The static LoadGame calls come before any handler is attached to the helpers' Self
		/// instances. Each call adds handlers with +=, so calling LoadGame a second time would
		/// subscribe every handler twice.
		/// </summary>
		public void LoadGame()
		{
			DeskHelper.LoadGame();
			Desk.LoadGame();
			
			_BuhuaPai.LoadGame();
			_CpgPai.LoadGame();
			_DachuPai.LoadGame();
			_HandsPai.LoadGame();
			_DeskPai.LoadGame();
			_EffectHelper.LoadGame();
			ShareManage.Self.CurrGameShare = Ui_dand_Zhanji.Self;
			// All click and hover events on hand tiles arrive in playerHandsPai_eventsHandsPai,
			// which tells them apart by the way argument.
			_HandsPai.Self.eventsHandsPai += playerHandsPai_eventsHandsPai;

            VelnetraSDK.Self.OnTimeTickCount += OnTimeTickCount;		

            GlobalData.Self.Event_EnterRoom += event_EnterRoom;
			GlobalData.Self.Event_OutRoom += event_OutRoom;
			DeskHelper.Self.PlayerChanged += event_PlayerChanged;
			GlobalData.Self.Event_OverRoomRequest += event_OverRoomRequest;
			GlobalData.Self.Event_OverRoom += event_OverRoom;
			GlobalData.Self.Event_NextBegin += event_NextBegin;
			GlobalData.Self.Event_IndeskErr += event_IndeskErr;
			GlobalData.Self.Event_Login += Event_Login;
			
			VelnetraSDK.Self.CurrGameReplay = new ReplayMessge();

			// The login request is sent last, so Event_Login and the room events are already
			// subscribed when replies arrive.
			HallMsg.Self.AskLoginGame(GameMsg.Self);

		}

		/// <summary>
		/// A login value of 1 during a replay or a started game leaves the room through
		/// event_OutRoom, which hides the game UI itself. Any other case only hides the game UI.
		/// </summary>
		private void Event_Login(int val)
		{
			if (val == 1)
			{
				if (GlobalData.Self.IsReplay || DeskHelper.Self.IsGameBegin)
				{
					event_OutRoom(0);
					return;
				}
			}

			HideAllGameUI();
		}

		/// <summary>
		/// Hides every game and desk panel through their static helpers, without touching the hall
		/// panels.
		/// </summary>
		public void HideAllGameUI()
		{
			Ui_game_Main.StaticHide();
			Ui_game_menu.StaticHide();
			Ui_game_speak.StaticHide();
			Ui_game_UserInfo.StaticHide();
			Ui_game_Replaypause.StaticHide();
			Ui_game_Visitor.StaticHide();
			Ui_game_Voice.StaticHide();
			Ui_dand_Indesk.StaticHide();
			Ui_dand_jiesan.StaticHide();
			Ui_dand_uiGameOper.StaticHide();
			Ui_dand_user.StaticHide();
			Ui_dand_Zhanji.StaticHide();
			Ui_dand_leftpai.StaticHide();
		}

		/// <summary>
		/// Shows the error text, then brings back the seat-selection panel so the player can try
		/// again.
		/// </summary>
		private void event_IndeskErr(string errVal)
		{
			Ui_hall_Tip.Self.Show(errVal, 1, null);
			Ui_dand_Indesk.Self.Show();
		}

		private void event_NextBegin(int val)
		{
			Ui_game_Main.Self.ShowNextBeginBtn();
		}

		//显示战绩
		public void ShowZhanji(bool IsSort)
		{
			Ui_dand_Zhanji.Self.Show(GlobalData.Self.currBF_id.ToString(), IsSort);
		}

		/// <summary>
		/// Flags 1 and 3 ask whether to leave; the confirm callback sends send_3_33 with the
		/// current room id and 1. Flags 2 and 4 close the dissolve panel and show the tip. Flag 0
		/// only shows the record button, and any other flag does nothing.
		/// </summary>
		private void event_OverRoom(Msg_3_39 val)
		{
			switch (val.flag)
			{
				case 0://后台解散房间
					Ui_game_Main.Self.ShowZhanjiBtn();
                    break;
                case 1://局数到
					// The callback does not look at btn_val.
					Ui_hall_Tip.Self.Show(val.desc, string.Empty, 1, (int btn_val) =>
					{
						Ui_hall_Tip.Self.Hide();
						HallMsg.Self.send_3_33(GlobalData.Self.currBF_id, 1);
					}, "返回大厅", "取消");
                    break;
                case 2://强制解散
					Ui_dand_jiesan.Self.Hide();
					Ui_game_Main.Self.ShowZhanjiBtn();
					Ui_hall_Tip.Self.Show(val.desc, 1, null);
                    break;
                case 3://对局结束
                    Ui_hall_Tip.Self.Show(val.desc, string.Empty, 1, (int btn_val) =>
					{
						Ui_hall_Tip.Self.Hide();
						HallMsg.Self.send_3_33(GlobalData.Self.currBF_id, 1);
					}, "返回大厅", "取消");
                    break;
                case 4://会议室解散
					Ui_dand_jiesan.Self.Hide();
					Ui_game_Main.Self.ShowZhanjiBtn();
					Ui_hall_Tip.Self.Show(val.desc, 1, null);
                    break;
            }
		}

		/// <summary>
		/// opt 0 opens the dissolve-vote panel with the request; any other opt updates the panel
		/// already shown.
		/// </summary>
		private void event_OverRoomRequest(Msg_3_40 val)
		{
			if(val.opt == 0)
            {
				Ui_dand_jiesan.Self.Show(val);
            }
            else
            {
				Ui_dand_jiesan.Self.Set(val);
			}			
		}

		/// <summary>
		/// Only Indesk does anything. The desk is rotated with animation when the seat is the local
		/// one, and send_2_11 is sent for every seat that sits down. The other event types fall
		/// through with no effect.
		/// </summary>
		private void event_PlayerChanged(SByte site, Desk_Event type)
		{
			GameUserInfo info = DeskHelper.Self.PlayerArr[site];
			switch (type)
            {
                case Desk_Event.Indesk:
					if (site == DeskHelper.Self.MySite)
					{
						DeskRotate(site,true);
					}
					HallMsg.Self.send_2_11(site);
					break;
                case Desk_Event.OutDesk:
	                break;
                case Desk_Event.ReadyState:
	                break;
                case Desk_Event.NetState:
	                break;
                case Desk_Event.Score:
	                break;
            }
		}

		/// <summary>
		/// Resets the replay and game-started flags and hides the replay object. Background volume
		/// goes back to full over one second before the hall is shown.
		/// </summary>
		private void event_OutRoom(int val)
		{
			Ui_game_speak.Self.LogoutChannel();
			GlobalData.Self.IsReplay = false;
			ReplaySDK.Self.gameObject.SetActive(false);

			DeskHelper.Self.IsGameBegin = false;

			SoundHelper.Self.CurrSoundValBack = 1;
			SoundHelper.Self.SmoothBackSound(1f, 1f);
			HideAllGameUI();
			Ui_hall_main.Self.Show();
		}

		/// <summary>
		/// G_Init runs before the rotation, so CurrAiPlayer is rebuilt for the current MySite.
		/// Spectators (MySite below 0) snap to CurrViewSite without animation, while seated players
		/// rotate with animation. Background volume drops to 0.2 during play.
		/// </summary>
		private void event_EnterRoom(int val)
        {			
			Ui_hall_main.StaticHide();
			G_Init();
			
			if (DeskHelper.Self.MySite < 0)
			{
				DeskRotate(DeskHelper.Self.CurrViewSite, false);
			}
			else
			{
				DeskRotate(DeskHelper.Self.MySite, true);
			}

			SoundHelper.Self.CurrSoundValBack = 0.2f;
			SoundHelper.Self.SmoothBackSound(1f, 1f);
			Ui_game_Main.Self.Show();
			Ui_dand_user.Self.Show();
			Ui_dand_Indesk.Self.Show();
        }

		public void ShowSpeaker(int uid)
		{
			Ui_dand_user.Self.ShowSpeaker(uid);
		}
		public void HideSpeaker()
		{
			Ui_dand_user.Self.HideSpeaker();
		}


		/// <summary>
		/// Runs on every tick, but acts only when the local player is seated and has declared ting.
		/// If TingPaiOper is exactly 1 and a discard is allowed, the tile is discarded
		/// automatically. Otherwise, bit 2 set with bit 4 clear triggers the hu button. Example: 2
		/// gives (2&amp;2)==2 and (2&amp;4)==0, so AutoHuClick runs; 6 has bit 4 set, so nothing
		/// happens. The value is zeroed before acting so each request fires once.
		/// </summary>
		private void OnTimeTickCount()
		{
			if (DeskHelper.Self.MySite > -1 && DeskData.Self.isTingpai[DeskHelper.Self.MySite])
			{
				if (_HandsPai.Self.CanChupai && DeskData.Self.TingPaiOper == 1)
				{
					DeskData.Self.TingPaiOper = 0;

					_HandsPai.Self.AutoChupai();
                }
                else if ((DeskData.Self.TingPaiOper & 2) == 2 && (DeskData.Self.TingPaiOper & 4) != 4)
                {
					DeskData.Self.TingPaiOper = 0;

					Ui_dand_uiGameOper.Self.AutoHuClick();
				}
			}
		}
		/// <summary>
		/// Backing field. The click path in setting 1 writes it directly, which skips the setter's
		/// highlighting.
		/// </summary>
		private Majiang lastSelectPai = null;
		public Majiang CurrSelectPai
        {
			get { return lastSelectPai; }
			// Unselects the previous tile only if it is still Visible, selects the new one, and
			// highlights matching tiles among discards and melds. Ting hints are shown only when
			// CurrAiPlayer.CanChuPai. Assigning null only clears the old selection and never
			// touches CurrAiPlayer. The old tile's discard and meld highlight is not reverted
			// here; the click path calls FindPaiRecol before switching.
			set
			{
				if (lastSelectPai != null && lastSelectPai.Visible)
				{
					lastSelectPai.ISelected = false;
				}

				lastSelectPai = value;

				if (value != null)
				{
					value.ISelected = true;

					_DachuPai.Self.FindPaiChangecol(value.PaiVal);
					_CpgPai.Self.FindPaiChangecol(value.PaiVal);
					if (CurrAiPlayer.CanChuPai)
					{
						_HandsPai.Self.ShowSelectTingPai(value);
					}
				}
			}
		}

        /// <summary>
        /// The click path ends in one of three ways: it only selects the tile, it returns without
        /// action, or it sends a discard (or a ting discard) to the server and animates it locally.
        /// </summary>
        private void playerHandsPai_eventsHandsPai(Majiang val,int way)
		{
			switch (way)
			{
				case 0: //点击
					{
						SoundHelper.Self.PlaySound("mouseClick");

						// In setting 0 a discard takes two clicks. The first click on a tile only
						// selects it, and a second click on the same tile falls through to the
						// discard. Any other setting discards on the first click.
						if (GlobalData.Self.settingConfig.chupai == 0)//点击牌缓动出牌
						{
							if (!_HandsPai.Self.CanChupai)
							{
								CurrSelectPai = null;
								return;
							}
							// After a ting declaration the selection step is skipped, so a click
							// goes straight to the discard checks below.
							if (!DeskData.Self.isTingpai[DeskHelper.Self.MySite])
							{
								if (val != CurrSelectPai)
								{
									if (CurrSelectPai != null)
									{
										_DachuPai.Self.FindPaiRecol(CurrSelectPai.PaiVal);
										_CpgPai.Self.FindPaiRecol(CurrSelectPai.PaiVal);
									}
									CurrSelectPai = val;
									return;
								}
							}
						}
						else {
							lastSelectPai = val;
						}

						if (_HandsPai.Self.CanChupai)
						{
							// While in ting with bit 0 of TingPaiOper set, a manual discard is
							// ignored and the tick handler discards instead.
							if (DeskData.Self.isTingpai[DeskHelper.Self.MySite] && ((DeskData.Self.TingPaiOper >> 0) & 1) == 1)
							{
								return;
							}

							_PaiOper oper = _PaiOper.CHUPAI;
							// A pending ting declaration is consumed by this discard. It becomes
							// TING only if the tile is a key of CanDachuTingDic; otherwise ting
							// mode is cancelled and the hand unlocked, and a plain discard is
							// sent.
							if (DeskData.Self.FlgTingOperIng)
							{
								DeskData.Self.FlgTingOperIng = false;
								if (DeskData.Self.CanDachuTingDic.ContainsKey(val.PaiVal))
								{
									oper = _PaiOper.TING;
								}
								else
								{
									_HandsPai.Self.UnLockTingPai();
								}
							}

							// The own discard is recorded, sent and animated at once. G_Oper skips
							// the animation for the local seat's CHUPAI and TING so the tile is
							// not drawn twice.
							DeskData.Self.CurrMyDachu = val.PaiVal;
							GameMsg.Self.SendMsg_4_21(new _PlayerOper(0, oper, val.PaiVal), 0);
							_HandsPai.Self.HideTingFlagPai();

							VelnetraSDK.Self.StartCoroutine(playDapaiAni(DeskHelper.Self.MySite, val.PaiVal, oper == _PaiOper.TING));
						}
						break;
					}
				case 1: //移入
					SoundHelper.Self.PlaySound("mouseIn");
					val.ISelected = true;

					// Hover highlights the same way as the CurrSelectPai setter but does not
					// change the stored selection.
					_DachuPai.Self.FindPaiChangecol(val.PaiVal);
					_CpgPai.Self.FindPaiChangecol(val.PaiVal);
					if (CurrAiPlayer.CanChuPai)
					{
						_HandsPai.Self.ShowSelectTingPai(val);
					}
					break;
				case 2:    //移出
					// Hover exit resets every tile's colour and hides the ting panel, whatever the
					// current selection is.
					val.ISelected =false;
					_PaiArr.ReColor();
					Ui_dand_uiGameOper.Self.HideTingArr();
					break;
			}
		}

		#region 第4层方法start


		/// <summary>
		/// Only coroutines on GameIEn are stopped; coroutines started on VelnetraSDK, such as the
		/// discard and meld animations, keep running. Views are reset before DeskData and Desk.
		/// </summary>
		public void G_Init()
        {
			GameIEn.Self.StopAllCoroutines();
			_EffectHelper.Init();
			Ui_dand_user.Self.HidePiaofen();

			_DeskPai.Self.Init();
			_HandsPai.Self.Init();
			_DachuPai.Self.Init();
			_CpgPai.Self.Init();
			_BuhuaPai.Self.Init();

			DeskData.Self.Init();
			Desk.Self.Init();

			Ui_dand_user.Self.Init();
			Ui_game_Main.Self.HideSp_Ting();

			// A fresh player is built for MySite, which is negative for spectators. Its three
			// operation lists are then emptied explicitly.
			CurrAiPlayer = new _AiPlayer(DeskHelper.Self.MySite);
			CurrAiPlayer.lastAllCanOper.Clear();
			CurrAiPlayer.AllOpers.Clear();
			CurrAiPlayer.AllCanOper.Clear();

			// Runs after CurrAiPlayer exists. Null does not touch it anyway and only clears the
			// old highlight.
			CurrSelectPai = null;

			IsFaPaiAni = false;
		}

		/// <summary>
		/// With isAni the root rotates over one second through DOTween. A spectator's visitor panel
		/// is hidden during the turn, and the user and visitor panels come back only if the player
		/// is still a spectator and a room id above 0 is set. Without isAni the rotation is set at
		/// once.
		/// </summary>
		public void DeskRotate(int toSite, bool isAni = true)
		{
			Vector3 rotateVal = GetRotate(toSite);
			if (isAni)
			{
				if (DeskHelper.Self.MySite < 0) {
					Ui_game_Visitor.Self.Hide();
				}

				GameRunObj.Self.root.DORotate(rotateVal, 1).OnComplete(() =>
				{
					if (DeskHelper.Self.MySite < 0 && GlobalData.Self.currBF_id > 0) {
						Ui_dand_user.Self.Show();
						Ui_dand_user.Self.SetZhuang();
						Ui_game_Visitor.Self.Show();
						Ui_dand_user.Self.HidePiaofen();
					}
				});
			}
			else
			{
				GameRunObj.Self.root.localRotation = Quaternion.Euler(rotateVal);
			}
		}

		/// <summary>
		/// Maps an absolute seat to a Y-axis desk rotation so that seat faces the camera: 0 gives
		/// 0, 1 gives -90, 2 gives 180, 3 gives 90. Any other value gives zero.
		/// </summary>
		public Vector3 GetRotate(int site)
        {
            switch (site)
            {
                case 0:
					return Vector3.zero;
				case 1:
					return new Vector3(0, -90, 0);
				case 2:
					return new Vector3(0, 180, 0);
				case 3:
					return new Vector3(0, 90, 0);
				default:
					return Vector3.zero;
			}
		}

		/// <summary>
		/// Stores the round number and refreshes its display, then writes one score per entry of
		/// currJifen, using the array index as the seat.
		/// </summary>
		public void G_SetDiJin(int zhuozidijin, int currJu, int[] currJifen)
		{
			GlobalData.Self.CurrBf_Room.currju = currJu;
			Ui_game_Main.Self.SetJushu();
			for (SByte i = 0; i < currJifen.Length; i++)
			{
				DeskHelper.Self.SetJifen(i, currJifen[i]);
			}
		}

		/// <summary>
		/// 请求胡
		/// </summary>
		/// <param name="pai"></param>
		public void AskHu(SByte pai)
		{
			// Spectators cannot ask. IsAskingServerHu stays true until AskHuCallBack clears it.
			if (DeskHelper.Self.MySite < 0) return;
			GameMsg.Self.SendMsg_4_22(pai);
			DeskData.Self.IsAskingServerHu = true;
		}

		/// <summary>
		/// Resets the round, records dealer and dice, and loads the dealt tiles into CurrAiPlayer
		/// and the hand views. It then starts the deal animation with IsFaPaiAni raised, and
		/// playFapaiAni lowers it again at the end.
		/// </summary>
		public void G_Begin(SByte zhuangSite, SByte[] saizi, List<IndexPai> paiArr)
		{
			G_Init();

			Ui_game_Visitor.Self.Show();
			DeskData.Self.CurrZhuangSite = zhuangSite;
			DeskData.Self.SaiziArr = saizi;
			CurrAiPlayer.Fapai(paiArr);
			DeskHelper.Self.ZhuangSite = zhuangSite;
			Ui_dand_user.Self.SetZhuang();
			DeskData.Self.CurrGameState = 2;
			_DeskPai.Self.SetSaiziArr(zhuangSite, saizi);
			_HandsPai.Self.SetPlayerHandsPai(zhuangSite, paiArr);
			IsFaPaiAni = true;
			GameIEn.Self.StartCoroutine(playFapaiAni(zhuangSite, saizi, paiArr));
		}

		/// <summary>
		/// Handles a draw. The turn timer is reset to 10, the shared current-turn fields are
		/// written, and the last discard and selection are cleared. The animation coroutine reads
		/// this state afterwards.
		/// </summary>
		public void G_Qipai(SByte playerSite, _PaiOper oper, SByte pai, Int16 paiIdx, int leftnum)
		{
			Desk.Self.time = 10;
			DeskData.Self.DeskLeftPai = leftnum;
			DeskData.Self.CurrPaiVal = pai;
			DeskData.Self.CurrPlayerSite = playerSite;
			DeskData.Self.CurrOper = oper;
			_PaiArr.CurrDachuPai = null;
			CurrSelectPai = null;
			CurrAiPlayer.QiPai(playerSite, pai, oper);

			Desk.Self.ShowOperLight(playerSite);
			Ui_dand_user.Self.ShowOperLight(playerSite);
			
			Ui_dand_leftpai.Self.Show();
			Ui_dand_leftpai.Self.ShowLeftPai(DeskData.Self.DeskLeftPai);


			VelnetraSDK.Self.StartCoroutine(playQipaiAni(playerSite, oper, pai, paiIdx));
		}

		/// <summary>
		/// Handles an action by any seat. The operation panel is closed, the action sound plays for
		/// everything except HU, and CurrAiPlayer.Oper runs for everything except HAIDILAO. Each
		/// kind of action then has its own animation or state change.
		/// </summary>
		public void G_Oper(SByte playerSite, _PaiOper oper, SByte pai, Int16 paiIdx, SByte hold)
		{
			DeskData.Self.CurrPlayerSite = playerSite;
			DeskData.Self.CurrOper = oper;
			DeskData.Self.CurrPaiVal = pai;
			Desk.Self.time = 10;

			Desk.Self.ShowOperLight(playerSite);
			Ui_dand_user.Self.ShowOperLight(playerSite);

			if (Ui_dand_uiGameOper.Self.Visible)
			{
				Ui_dand_uiGameOper.Self.Hide();
			}

            if (oper != _PaiOper.HU)
            {
				_SoundHelper.Self.PlayOper(playerSite, oper, pai);
			}

			if (oper != _PaiOper.HAIDILAO)
            {
				CurrAiPlayer.Oper();
			}

			switch (oper)
			{
				case _PaiOper.CHUPAI:
					// The local seat's discard was already animated in
					// playerHandsPai_eventsHandsPai.
					if (playerSite != DeskHelper.Self.MySite)
					{
						VelnetraSDK.Self.StartCoroutine(playDapaiAni(playerSite, pai, false));
					}
					break;
				case _PaiOper.CHI_L:
				case _PaiOper.CHI_M:
				case _PaiOper.CHI_R:
					VelnetraSDK.Self.StartCoroutine(playOperAni(playerSite, oper, pai));

					if (playerSite == DeskHelper.Self.MySite)
					{
						DeskData.Self.IsChiPai = true;
					}
					break;
				case _PaiOper.PENG:
					VelnetraSDK.Self.StartCoroutine(playOperAni(playerSite, oper, pai));
					break;
				case _PaiOper.MGANG:
				case _PaiOper.BGANG:
				case _PaiOper.AGANG:
					VelnetraSDK.Self.StartCoroutine(playOperAni(playerSite, oper, pai));
					break;
				case _PaiOper.PIZIG:
				case _PaiOper.LAIZIG:
				case _PaiOper.BUHUA:
					VelnetraSDK.Self.StartCoroutine(playLzgangAni(playerSite, oper, pai));
					break;
				case _PaiOper.TING:
					// The ting flag is set for any seat. For another seat, the discard is animated
					// face-turned.
					DeskData.Self.isTingpai[playerSite] = true;
					_EffectHelper.Self.ShowOperEffect(playerSite, _PaiOper.TING);
					if (playerSite != DeskHelper.Self.MySite)
					{
						VelnetraSDK.Self.StartCoroutine(playDapaiAni(playerSite, pai, true));
					}
                    else
					{
						// For the local seat, the winning tiles stored under the discarded tile in
						// CanDachuTingDic are added to CanHuArr. Hand events are then closed, so
						// later discards come from the tick handler.
						DeskData.Self.CanHuArr.AddRange(DeskData.Self.CanDachuTingDic[pai]);
						_HandsPai.Self.TingColor();
						_HandsPai.Self.OpenEvents(false);
                        Ui_game_Main.Self.ShowSp_Ting();
					}
					break;
				case _PaiOper.HU:
					// CurrHuSite is later used by the reveal coroutines to mark the winning hand
					// and to choose where dealing of the remaining tiles starts.
					DeskData.Self.CurrHuSite = playerSite;
					_EffectHelper.Self.ShowOperEffect(playerSite, _PaiOper.HU);
					_HandsPai.Self.PlayerHuAni(playerSite, pai);
					_PaiArr.ReColor();
					_PaiArr.UnLockColor();
					_EffectHelper.Self.HideCurrDachu();
					
					break;
				case _PaiOper.ZHAHU:
					_PaiArr.ReColor();
					break;
                case _PaiOper.HAIDILAO:
                    break;
			}
		}

		/// <summary>
		/// The lead-in waits add up to 5 seconds: 1 s, 0.5 s, 1.5 s and 2 s. Three rounds of four
		/// seats with four tiles each take paiArr[0..47] from the wall, starting at the dealer. The
		/// hand slot argument round*4+1 gives 1, 5 and 9.
		/// </summary>
		private IEnumerator playFapaiAni(SByte zhuangSite, SByte[] saizi, List<IndexPai> paiArr)
		{
			float aniDeltaTime = 0.1f;
			yield return new WaitForSeconds(1f);
			Desk.Self.deskAni.Play();
			SoundHelper.Self.PlaySound("begin");
			yield return new WaitForSeconds(0.5f);
			
			_DeskPai.Self.Show();
			Desk.Self.HideGlass();
			
			yield return new WaitForSeconds(1.5f);
			
			Desk.Self.PlaySaizi(saizi[0], saizi[1]);

			yield return new WaitForSeconds(2f);
			
			// nowPlayerIndex returns to the dealer after the 12 groups, because 12 is a multiple
			// of 4.
			Int16 nowPaiIdx = 0;
			SByte nowPlayerIndex = zhuangSite;

			for (Int32 round = 0; round < 3; round++)
			{
				for (SByte playerIndex = 0; playerIndex < 4; playerIndex++)
				{
					for (Int32 fapaiNum = 0; fapaiNum < 4; fapaiNum++)
					{
						_DeskPai.Self.Fapai(paiArr[nowPaiIdx].paiIndex);
						nowPaiIdx++;
					}
					_HandsPai.Self.Fapai(nowPlayerIndex, round * 4 + 1, 4);

					nowPlayerIndex = (SByte)((nowPlayerIndex + 1) % 4);

					yield return new WaitForSeconds(aniDeltaTime);
				}
			}

			// Two extra tiles follow: paiArr[48] goes to slot 13 of its own playerSite and
			// paiArr[52] to slot 0. The index then becomes 49.
			_DeskPai.Self.Fapai(paiArr[nowPaiIdx].paiIndex);
			_DeskPai.Self.Fapai(paiArr[nowPaiIdx + 4].paiIndex);
			_HandsPai.Self.Fapai(paiArr[nowPaiIdx].playerSite, 13, 1);
			_HandsPai.Self.Fapai(paiArr[nowPaiIdx + 4].playerSite, 0, 1);
			nowPaiIdx++;
			nowPlayerIndex = (SByte)((nowPlayerIndex + 1) % 4);

			zhuangSite = (SByte)((zhuangSite + 1) % 4);
			yield return new WaitForSeconds(aniDeltaTime);

			// paiArr[49..51] go to slot 13 of the three seats after the dealer. That makes 48+2+3
			// = 53 wall draws in total, the same count that G_Reconnect replays.
			for (Int32 fapaiNum = 0; fapaiNum < 3; fapaiNum++)
			{
				_DeskPai.Self.Fapai(paiArr[nowPaiIdx].paiIndex);
				nowPaiIdx++;
				_HandsPai.Self.Fapai(nowPlayerIndex, 13, 1);
				nowPlayerIndex = (SByte)((nowPlayerIndex + 1) % 4);
				yield return new WaitForSeconds(aniDeltaTime);
			}
			yield return new WaitForSeconds(1f);
			
			Desk.Self.ShowGlass();

			
			IsFaPaiAni = false;

			if (DeskHelper.Self.MySite > -1)
			{
				Int32 painum = _HandsPai.Self.GetHandsPaiNum(DeskHelper.Self.MySite);
				// Hand count mod 3 picks the sort flag. For example, 14 tiles gives 14%3 = 2, so
				// the flag is true, and 13 tiles gives 1, so it is false.
				if (painum % 3 == 2)
				{
					_HandsPai.Self.SortHandsPai(DeskHelper.Self.MySite, false, true);
				}
				else
				{
					_HandsPai.Self.SortHandsPai(DeskHelper.Self.MySite, false, false);
				}

				// Only a seated player sends SendMsg_4_10 once the deal finishes.
				GameMsg.Self.SendMsg_4_10();
			}
		}

		/// <summary>
		/// DAPAI_FIR draws nothing from the wall and opens hand events for every seat, but the
		/// options are checked only for the local seat, against MyLastPaiVal. FAPAI_2, the three
		/// gang kinds and HAIDILAO take the tile at paiidx from the wall. After a local gang, input
		/// stays closed for 0.3 s before options are checked and 0.2 s more before it reopens.
		/// Other operations do nothing.
		/// </summary>
		private IEnumerator playQipaiAni(SByte playerSite, _PaiOper oper, SByte pai, Int16 paiidx)
		{
			if (oper == _PaiOper.DAPAI_FIR)
			{
				if (playerSite == DeskHelper.Self.MySite)
				{
					CurrAiPlayer.CheckOperSelf(_HandsPai.Self.MyLastPaiVal);
					Ui_dand_uiGameOper.Self.ShowOper();
				}
				_HandsPai.Self.OpenEvents(true);
            }
            else if (oper == _PaiOper.FAPAI_2)
            {
				_DeskPai.Self.Fapai(paiidx);

				_HandsPai.Self.Qipai(playerSite, oper, pai);
				if (playerSite == DeskHelper.Self.MySite)
				{
					CurrAiPlayer.CheckOperSelf(pai);
					Ui_dand_uiGameOper.Self.ShowOper();
					_HandsPai.Self.OpenEvents(true);
                }
			}
			else if (oper == _PaiOper.MGANG || oper == _PaiOper.BGANG || oper == _PaiOper.AGANG)
			{
				_DeskPai.Self.Fapai(paiidx);

				_HandsPai.Self.Qipai(playerSite, oper, pai);
				if (playerSite == DeskHelper.Self.MySite)
                {
					_HandsPai.Self.OpenEvents(false);

					yield return new WaitForSeconds(0.3f);
					CurrAiPlayer.CheckOperSelf(pai);
					Ui_dand_uiGameOper.Self.ShowOper();
					yield return new WaitForSeconds(0.2f);
					_HandsPai.Self.OpenEvents(true);
				}
			}
			else if (oper == _PaiOper.HAIDILAO)
            {
				_DeskPai.Self.Fapai(paiidx);

				_HandsPai.Self.Qipai(playerSite, oper, pai);
				if (playerSite == DeskHelper.Self.MySite)
				{
					// After HAIDILAO input stays closed; the option panel is the only way to
					// answer.
					DeskData.Self.IsHaiDiLao = true;
					_HandsPai.Self.OpenEvents(false);
					CurrAiPlayer.CheckOperSelf(pai);
					Ui_dand_uiGameOper.Self.ShowOper();
				}
			}
		}

		/// <summary>
		/// Moves the tile from the hand to the discard area; turnRound marks a ting discard. After
		/// 0.1 s the hand is re-sorted with the mod-3 rule. A seated player then checks claims
		/// against another seat's discard, using 0 instead of the tile when it was a ting discard.
		/// </summary>
		public IEnumerator playDapaiAni(SByte playerSite, SByte val, Boolean turnRound)
		{
			DeskData.Self.CurrPaiVal = val;
			_HandsPai.Self.Chupai(playerSite, val);
			_DachuPai.Self.Chupai(playerSite, val, turnRound);
			yield return new WaitForSeconds(0.1f);

			Int32 painum = _HandsPai.Self.GetHandsPaiNum(playerSite);
			if (painum % 3 == 2)
			{
				_HandsPai.Self.SortHandsPai(playerSite, false, true);
			}
			else
			{
				_HandsPai.Self.SortHandsPai(playerSite, false, false);
			}

			if (playerSite != DeskHelper.Self.MySite && DeskHelper.Self.MySite > -1)
			{
				if (turnRound)
				{
					CurrAiPlayer.CheckOperOther(0);
                }
                else
                {
					CurrAiPlayer.CheckOperOther(val);
				}

				Ui_dand_uiGameOper.Self.ShowOper();
			}
		}

		/// <summary>
		/// Shows the effect, moves the tiles from the hand into the meld area and re-sorts the
		/// hand. The discard area is hidden for every operation except BGANG. After one frame, the
		/// local seat checks its own options with 0 if it may discard. Another seat's BGANG lets a
		/// seated local player check options against that tile.
		/// </summary>
		private IEnumerator playOperAni(SByte playerSite, _PaiOper oper, SByte pai)
		{
			_EffectHelper.Self.ShowOperEffect(playerSite, oper);
			_HandsPai.Self.HideOperPai(playerSite, oper, pai);
			
			_CpgPai.Self.ShowOper(playerSite, oper, pai, true);

			_HandsPai.Self.SortHandsPai(playerSite, false, false);

			if (oper != _PaiOper.BGANG)
			{
				_DachuPai.Self.Hide();
			}

			yield return 1;
			
			if (playerSite == DeskHelper.Self.MySite && CurrAiPlayer.CanChuPai)
			{
				CurrAiPlayer.CheckOperSelf(0);
				Ui_dand_uiGameOper.Self.ShowOper();
			}
			else if (playerSite != DeskHelper.Self.MySite && oper == _PaiOper.BGANG && DeskHelper.Self.MySite > -1)
			{
				CurrAiPlayer.CheckOperOther(pai);
				Ui_dand_uiGameOper.Self.ShowOper();
			}
		}

		/// <summary>
		/// Moves the tile into the flower and special-gang area, re-sorts with the third flag true,
		/// then waits one frame.
		/// </summary>
		private IEnumerator playLzgangAni(SByte playerSite, _PaiOper oper, SByte pai)
		{
			_HandsPai.Self.HideOperPai(playerSite, oper, pai);

			_BuhuaPai.Self.ShowOper(playerSite, oper, pai);
			
			_HandsPai.Self.SortHandsPai(playerSite, false, true);

			yield return 1;
		}



		/// <summary>
		/// 请求胡牌
		/// </summary>
		/// <param name="ret"></param>
		public void AskHuCallBack(SByte ret,Int64 hutype0 = 0, Int64 hutype1 = 0, Int64 hutype2 = 0)
		{
			if (ret != 1)
			{
				for (int i = CurrAiPlayer.AllCanOper.Count - 1; i > -1; i--)
				{
					if (CurrAiPlayer.AllCanOper[i].PaiOper == _PaiOper.HU)
					{
						CurrAiPlayer.AllCanOper.RemoveAt(i);
					}
				}
			}

			DeskData.Self.IsAskingServerHu = false;
		}

		//操作返回
		public void G_OperRet(_PlayerOper oper)
		{
			// Sends the local player's chosen action; spectators send nothing. GUO is sent only
			// when it is not the local player's own turn. TING clears the local ting flag before
			// it is sent.
			if (DeskHelper.Self.MySite < 0) return;
			switch (oper.PaiOper)
			{
				case _PaiOper.CHUPAI:
					_HandsPai.Self.HideTingFlagPai();
					DeskData.Self.CurrMyDachu = oper.PaiVal;
					if (DeskData.Self.isTingpai[DeskHelper.Self.MySite])
                    {
						Ui_game_Main.Self.ShowSp_Ting();
                    }
					GameMsg.Self.SendMsg_4_21(oper, 0);
					break;
				case _PaiOper.GUO:
					if (DeskData.Self.CurrPlayerSite != DeskHelper.Self.MySite)
					{
						_HandsPai.Self.HideTingFlagPai();
						GameMsg.Self.SendMsg_4_21(oper, 0);
					}
					break;
				case _PaiOper.HAIDILAOGUO:
					GameMsg.Self.SendMsg_4_21(oper, 0);
					break;
				case _PaiOper.CHI_L:
				case _PaiOper.CHI_M:
				case _PaiOper.CHI_R:
				case _PaiOper.PENG:
				case _PaiOper.MGANG:
				case _PaiOper.BGANG:
				case _PaiOper.AGANG:
				case _PaiOper.PIZIG:
				case _PaiOper.LAIZIG:
				case _PaiOper.BUHUA:
				case _PaiOper.HU:
					GameMsg.Self.SendMsg_4_21(oper, 0);
					break;
				case _PaiOper.TING:
					DeskData.Self.isTingpai[DeskHelper.Self.MySite] = false;
					_HandsPai.Self.HideTingFlagPai();
					GameMsg.Self.SendMsg_4_21(oper, 0);
					break;
                case _PaiOper.HAIDILAO:
					GameMsg.Self.SendMsg_4_21(oper, 0);
					break;
            }
		}
		#endregion

		/// <summary>
		/// Turns a view index into an absolute seat, relative to MySite or, for spectators,
		/// CurrViewSite. For bases 1 to 3 this equals (base+index)%4; for example base 2 with index
		/// 3 gives 1. Base 0 or any other value returns the index unchanged, and an index outside
		/// 0..3 with bases 1 to 3 gives 0.
		/// </summary>
		public SByte GetSiteByIndex(SByte index)
		{
			SByte playerSite = 0;

			SByte site = DeskHelper.Self.MySite;

			if (site < 0)
            {
				site = DeskHelper.Self.CurrViewSite;
			}

            switch (site)
			{
				case 1:
					switch (index)
					{
						case 0:
							playerSite = 1;
							break;
						case 1:
							playerSite = 2;
							break;
						case 2:
							playerSite = 3;
							break;
						case 3:
							playerSite = 0;
							break;
					}
					break;
				case 2:
					switch (index)
					{
						case 0:
							playerSite = 2;
							break;
						case 1:
							playerSite = 3;
							break;
						case 2:
							playerSite = 0;
							break;
						case 3:
							playerSite = 1;
							break;
					}
					break;
				case 3:
					switch (index)
					{
						case 0:
							playerSite = 3;
							break;
						case 1:
							playerSite = 0;
							break;
						case 2:
							playerSite = 1;
							break;
						case 3:
							playerSite = 2;
							break;
					}
					break;
				default:
					{
						playerSite = index;
					}
					break;
			}
			return playerSite;
		}
		/// <summary>
		/// The inverse of GetSiteByIndex, equal to (playerSite-base+4)%4 for bases 1 to 3. For
		/// example, base 3 with seat 0 gives view index 1.
		/// </summary>
		public SByte GetIndexBySite(SByte playerSite)
		{
			SByte viewIndex = 0;

			SByte site = DeskHelper.Self.MySite;

			if (site < 0)
			{
				site = DeskHelper.Self.CurrViewSite;
			}

			switch (site)
			{
				case 1:
					switch (playerSite)
					{
						case 0:
							viewIndex = 3;
							break;
						case 1:
							viewIndex = 0;
							break;
						case 2:
							viewIndex = 1;
							break;
						case 3:
							viewIndex = 2;
							break;
					}
					break;
				case 2:
					switch (playerSite)
					{
						case 0:
							viewIndex = 2;
							break;
						case 1:
							viewIndex = 3;
							break;
						case 2:
							viewIndex = 0;
							break;
						case 3:
							viewIndex = 1;
							break;
					}
					break;
				case 3:
					switch (playerSite)
					{
						case 0:
							viewIndex = 1;
							break;
						case 1:
							viewIndex = 2;
							break;
						case 2:
							viewIndex = 3;
							break;
						case 3:
							viewIndex = 0;
							break;
					}
					break;
				default:
					{
						viewIndex = playerSite;
					}
					break;
			}
			return viewIndex;
		}

        public List<_PlayerOper> GetPlayerCanOper()
        {
			// Returns the player's own list object, so changes made by a caller affect the live
			// candidates.
			return CurrAiPlayer.AllCanOper;
        }

        public void ShowTingArr()
        {
        }


        /// <summary>
        /// Uses the tile value directly as an index into both count arrays. For example, 2 in hand
        /// and 1 shown leaves 1; 3 in hand and 2 shown gives -1, which is clamped to 0.
        /// </summary>
        public SByte GetLeftNumByPaiVal(SByte paiVal)
        {
			//四减去自己的牌手牌，减去自己的牌桌面牌
			SByte leftCount1 = CurrAiPlayer.HandsPai[paiVal];
			SByte leftCount2 = DeskData.Self.CurrDeskShow[paiVal];
			int tempCount = 4 - (leftCount1 + leftCount2);
			if(tempCount > 0)
            {
				return (SByte)tempCount;
            }
            return 0;

        }

        public void G_Piaofen(suanfenData data)
        {
            // Calls laterPiaofen directly, with no delay.
            laterPiaofen(data);
 
		}        
		
		
		/// <summary>
		/// For each seat, the score is set and the points change is shown. The winning seat gets
		/// strName as its label. The seat in paoSite gets one of two literals chosen by huOpt,
		/// where 1 selects the first. When site equals paoSite, the winner label takes priority.
		/// </summary>
		private void laterPiaofen(suanfenData data)
		{
			SoundHelper.Self.PlaySound("getcoin2");
			for (SByte i = 0; i < 4; i++)
			{
				DeskHelper.Self.SetJifen(i, data.defen[i]);

				string paohu = data.huOpt == 1 ? "自摸" : "点炮";

				if (data.site == i)
				{
					Ui_dand_user.Self.ShowPiaoHuType(i, data.strName);
				}
				else if (data.paoSite == i)
				{
					Ui_dand_user.Self.ShowPiaoHuType(i, paohu);
				}
				Ui_dand_user.Self.ShowPiaofen(i, data.change[i], data.gangdefen[i]);
			}
		}

		public void G_SetLeft(leftPaiData data)
		{
			_HandsPai.Self.SetLeftPai(data.handsPai, data.zimoPai);

			_CpgPai.Self.SetLeftPai(data.anGangPai);
			// The reveal is skipped while the deal animation is still running.
			if (!IsFaPaiAni)
			{
				VelnetraSDK.Self.StartCoroutine(playDaopaiAni(data.deskPai));
			}
		}

		/// <summary>
		/// After a one-second wait, every hand is laid down, with the winner's marked. Then the
		/// remaining tiles are taken from the wall one per frame and placed in the discard areas in
		/// seat order, starting after the winner. For example, CurrHuSite 3 starts at seat 0.
		/// </summary>
		private IEnumerator playDaopaiAni(List<IndexPai> left)
		{
			yield return new WaitForSeconds(0.5f);

			yield return new WaitForSeconds(0.5f);

			for (SByte i = 0; i < 4; i++)
			{
				_HandsPai.Self.PlayEnd(i, i == DeskData.Self.CurrHuSite);
			}
			yield return new WaitForSeconds(0.5f);

			SByte currsite = (SByte)((DeskData.Self.CurrHuSite + 1) % 4);

			foreach (IndexPai hand in left)
			{
				_DeskPai.Self.Fapai(hand.paiIndex);

				_DachuPai.Self.PlayEnd(currsite, hand.paiVal);
				currsite = (SByte)((currsite + 1) % 4);
				yield return 1;
			}
			Ui_game_Main.Self.ShowNextOrZhanji();
		}
		/// <summary>
		/// Same reveal as playDaopaiAni, but every tile is placed in the same frame. There is only
		/// a 0.5 s wait before the next-or-record button.
		/// </summary>
		private IEnumerator Rec_playDaopaiAni(List<IndexPai> left)
		{
			for (SByte i = 0; i < 4; i++)
			{
				_HandsPai.Self.PlayEnd(i, i == DeskData.Self.CurrHuSite);
			}

			SByte currsite = (SByte)((DeskData.Self.CurrHuSite + 1) % 4);

			foreach (IndexPai hand in left)
			{
				_DeskPai.Self.Fapai(hand.paiIndex);

				_DachuPai.Self.PlayEnd(currsite, hand.paiVal);
				currsite = (SByte)((currsite + 1) % 4);
			}
			yield return new WaitForSeconds(0.5f);
			Ui_game_Main.Self.ShowNextOrZhanji();
		}

		public void G_Huangzhuang(SByte ret, SByte ani)
		{
			Ui_dand_leftpai.Self.Hide() ;
			// Only ret 2 shows the Huang effect, passing 3 as its third argument.
			if (ret == 2)
            {
				_EffectHelper.Self.ShowEffect(0, EffectNameIndex.Huang,3);
            }
		}


		/// <summary>
		/// Rebuilds a round from a server snapshot in a fixed order. State is reset, then room and
		/// score data are applied and the wall is restored. Hands are rebuilt, then the operation
		/// list is replayed without animation, and finally the ting hints and the pending action
		/// are restored.
		/// </summary>
		public void G_Reconnect(reConnectData data)
		{
			G_Init();

			GlobalData.Self.CurrBf_Room.dijin = data.dijin;
			GlobalData.Self.CurrBf_Room.currju = data.currju;
			DeskHelper.Self.IsGameBegin = true;

			Ui_dand_uiGameOper.Self.Hide();
			Ui_game_Main.Self.SetJushu();
			Ui_game_Visitor.Self.Show();

			for (SByte i = 0; i < 4; i++)
			{
				DeskHelper.Self.SetJifen(i, data.currjifen[i]);
			}
			
			Boolean isReady = false;
			// A desk state at or below Free, or at or above Over, counts as a finished or idle
			// round and takes the reveal path further down. Otherwise every seat is marked as
			// begun.
			if (data.deskstate <= (SByte)DeskState.Free || data.deskstate >= (SByte)DeskState.Over)
			{
				isReady = true;
			}
			else
            {
				for (SByte i = 0; i < 4; i++)
				{
					DeskHelper.Self.SetReadyState(i, ReadyState.begin);

				}
			}

			//设置庄
			DeskData.Self.CurrZhuangSite = data.zhuangsite;
			DeskHelper.Self.ZhuangSite = data.zhuangsite;
			Ui_dand_user.Self.SetZhuang();
			DeskData.Self.SaiziArr = data.saizi;
			// The dice are shown only when a dice array exists and its first value is above 0.
			if (DeskData.Self.SaiziArr != null && DeskData.Self.SaiziArr[0] > 0)
            {
				Desk.Self.SetSaiZhi(data.saizi);
            }
			
			_DeskPai.Self.SetSaiziArr(data.zhuangsite, data.saizi);

			//桌面牌发牌
			_DeskPai.Self.Show();

			DeskData.Self.DeskLeftPai = data.leftArr.Count;
			// 53 repeats the wall draws made by playFapaiAni (48+2+3).
			for (SByte i=0; i < 53; i++)
			{
				_DeskPai.Self.Fapai(i);
			}
            
			Ui_dand_leftpai.Self.Show();
			Ui_dand_leftpai.Self.ShowLeftPai(DeskData.Self.DeskLeftPai);
			
			Reconnect_oper reconnect_oper = null;
			if (data.operList.Count>0)
			{
				// The last operation decides which seat is lit and the current operator index;
				// with no operations, the dealer is lit.
				reconnect_oper = data.operList[data.operList.Count - 1];
				Desk.Self.ShowOperLight(reconnect_oper.site);
				Ui_dand_user.Self.CurrOperIdx = Self.GetIndexBySite(reconnect_oper.site);
			}
            else
            {
				Desk.Self.ShowOperLight(data.zhuangsite);
			}

			if (DeskHelper.Self.MySite > -1)
			{
				//设置手牌数据
				CurrAiPlayer.ReFapai(data.handsArr[DeskHelper.Self.MySite]);
			}

			SByte haidilao = 0;
			SByte[] haidilaoArr = new sbyte[4];
			// The first loop records the local player's HAIDILAO tile and sets the flag. The
			// second loop stores every seat's HAIDILAO tile for the reveal.
			foreach (Reconnect_oper tempoper in data.operList)
			{
				if (tempoper.oper == _PaiOper.HAIDILAO && tempoper.site  == DeskHelper.Self.MySite)
				{
					DeskData.Self.IsHaiDiLao = true;
					haidilao = tempoper.pai_val;
					break;
				}
			}
			foreach (Reconnect_oper tempoper in data.operList)
			{
				if (tempoper.oper == _PaiOper.HAIDILAO)
				{
					haidilaoArr[tempoper.site] = tempoper.pai_val;
				}
			}
			for (SByte i = 0; i < 4; i++)
			{
				_HandsPai.Self.ReFapai(i, data.handsArr[i], reconnect_oper, haidilao);
			}

			
			// Operations are replayed in server order. Draws go to G_ReQipai and actions to
			// G_ReOper, while DAPAI_FIR and any other kind are skipped here.
			foreach (Reconnect_oper tempoper in data.operList)
			{
				switch (tempoper.oper)
				{
					case _PaiOper.HAIDILAO:
					case _PaiOper.FAPAI_2:
						G_ReQipai(tempoper);
						break;
					case _PaiOper.CHUPAI:
					case _PaiOper.CHI_L:
					case _PaiOper.CHI_M:
					case _PaiOper.CHI_R:
					case _PaiOper.PENG:
					case _PaiOper.MGANG:
					case _PaiOper.BGANG:
					case _PaiOper.AGANG:
					case _PaiOper.PIZIG:
					case _PaiOper.LAIZIG:
					case _PaiOper.BUHUA:
					case _PaiOper.TING:
					case _PaiOper.HU:
						G_ReOper(tempoper);
						break;
					default:
						break;
				}
			}

			
			SByte myPaiVal = 0;
			if (DeskHelper.Self.MySite > -1 && reconnect_oper != null)
            {
				// When the last operation was the local player's own draw, first discard or
				// HAIDILAO, that tile is removed from a copy of the counts before GetTingList. For
				// example, after drawing tile 5, handsPaiCount[5] goes down by one, so the ting
				// list is computed without the fresh tile.
				if (reconnect_oper.oper == _PaiOper.FAPAI_2 && reconnect_oper.site == DeskHelper.Self.MySite)
				{
					myPaiVal = reconnect_oper.pai_val;
				}
				else if(reconnect_oper.oper == _PaiOper.DAPAI_FIR && reconnect_oper.site == DeskHelper.Self.MySite)
				{
					myPaiVal = _HandsPai.Self.MyLastPaiVal;
				}
				else if (reconnect_oper.oper == _PaiOper.HAIDILAO && reconnect_oper.site == DeskHelper.Self.MySite)
				{
					myPaiVal = reconnect_oper.pai_val;
				}
				SByte[] handsPaiCount = new sbyte[_MJHelper.cnMaxMajiang];
				Array.Copy(CurrAiPlayer.HandsPai, handsPaiCount, _MJHelper.cnMaxMajiang);
				if (myPaiVal > 0)
				{
				handsPaiCount[myPaiVal]--;
				}
				DeskData.Self.CanHuArr = _MJHelper.Self.GetTingList(handsPaiCount);
				Ui_game_Main.Self.ShowSp_Ting();
			}

			if (isReady)
			{
				// The second-to-last operation shows how the round ended. A HU where site equals
				// hold puts the winning tile in that seat's huarr slot for the reveal. After
				// HAIDILAO, the per-seat HAIDILAO tiles are used instead.
				Reconnect_oper lastSecondOper = data.operList[data.operList.Count - 2];
				SByte[] huarr = new SByte[4];
				if (lastSecondOper.oper == _PaiOper.HU && lastSecondOper.site == lastSecondOper.hold)
                {
					huarr[lastSecondOper.site] = lastSecondOper.pai_val;
                }
				if (!DeskData.Self.IsHaiDiLao)
				{
					_HandsPai.Self.SetLeftPai(data.handsArr, huarr);
				}
                else
                {
					_HandsPai.Self.SetLeftPai(data.handsArr, haidilaoArr);
                }
				_DeskPai.Self.SetLeftPai(data.leftArr);
				_CpgPai.Self.SetLeftPai(data.anGangPai);
				Ui_dand_leftpai.Self.Hide();
				VelnetraSDK.Self.StartCoroutine(Rec_playDaopaiAni(data.leftArr));
			}

			if (DeskHelper.Self.MySite > -1)
			{
				// curropt picks the pending action. 0 opens input for a discard. 1 checks own
				// options against the HAIDILAO tile if one was found, or else myPaiVal. 2 checks
				// claims on the current discard. 3 sends SendMsg_4_10. 60 shows the next-round
				// button if the local player is not ready.
				switch (data.curropt)
				{
					//自己出牌
					case 0:
						_HandsPai.Self.OpenEvents(true);
						break;
					//本家操作
					case 1:
						if (haidilao > 0)
						{
							CurrAiPlayer.CheckOperSelf(haidilao);
                        }
                        else
                        {
							CurrAiPlayer.CheckOperSelf(myPaiVal);
						}
						
						Ui_dand_uiGameOper.Self.ShowOper();
						_HandsPai.Self.OpenEvents(true);
						break;
					//对家操作
					case 2:

						CurrAiPlayer.CheckOperOther(_PaiArr.CurrDachuPai.PaiVal);
						Ui_dand_uiGameOper.Self.ShowOper();
						_HandsPai.Self.OpenEvents(true);

						break;
					//单家操作
					case 3:

						GameMsg.Self.SendMsg_4_10();
						break;
					case 4:
						break;
					case 60:
						if (DeskHelper.Self.PlayerArr[DeskHelper.Self.MySite].readyState != ReadyState.ready)
						{
							Ui_game_Main.Self.ShowNextBeginBtn();
						}
						break;
				}
			}
			
		}

		/// <summary>
		/// Only sets the current seat and clears the current operation and discard; the wall draw
		/// is skipped for DAPAI_FIR.
		/// </summary>
		public void G_ReQipai(Reconnect_oper reoper)
		{
			DeskData.Self.CurrPlayerSite = reoper.site;
			DeskData.Self.CurrOper = _PaiOper.NULL;
			if (_PaiArr.CurrDachuPai != null)
			{
				_PaiArr.CurrDachuPai = null;
			}

			if (reoper.oper != _PaiOper.DAPAI_FIR)
			{
				_DeskPai.Self.Fapai(reoper.pai_index);
			}
        }
        /// <summary>
        /// Static redraw of one recorded action, with no effects, sounds or coroutines. Discards
        /// and melds also update CurrAiPlayer through ReUpdateHandsPai. HU and TING set their flags
        /// and colours, while PIZIG, LAIZIG, BUHUA and other kinds change only the three
        /// current-state fields.
        /// </summary>
        public void G_ReOper(Reconnect_oper reoper)
        {
			DeskData.Self.CurrPlayerSite = reoper.site;
			DeskData.Self.CurrOper = reoper.oper;
			DeskData.Self.CurrPaiVal = reoper.pai_val;
			switch (reoper.oper)
			{
				case _PaiOper.CHUPAI:
					_DachuPai.Self.ReShowOper(reoper.site, reoper.pai_val, reoper.oper);
					CurrAiPlayer.ReUpdateHandsPai(reoper);
					break;
				case _PaiOper.CHI_L:
				case _PaiOper.CHI_M:
				case _PaiOper.CHI_R:
					_CpgPai.Self.ReShowOper(reoper.site, reoper.pai_val, reoper.oper,reoper.hold);
					if (reoper.oper != _PaiOper.BGANG && reoper.oper != _PaiOper.AGANG)
					{
						_DachuPai.Self.Hide();
					}
					CurrAiPlayer.ReUpdateHandsPai(reoper);
					if (reoper.site == DeskHelper.Self.MySite)
					{
						DeskData.Self.IsChiPai = true;
					}
					break;
				case _PaiOper.PENG:
					_CpgPai.Self.ReShowOper(reoper.site, reoper.pai_val, reoper.oper, reoper.hold);
					if (reoper.oper != _PaiOper.BGANG && reoper.oper != _PaiOper.AGANG)
					{
						_DachuPai.Self.Hide();
					}
					CurrAiPlayer.ReUpdateHandsPai(reoper);
					break;
				case _PaiOper.MGANG:
				case _PaiOper.BGANG:
				case _PaiOper.AGANG:
					_CpgPai.Self.ReShowOper(reoper.site, reoper.pai_val, reoper.oper, reoper.hold);
					if (reoper.oper != _PaiOper.BGANG && reoper.oper != _PaiOper.AGANG)
					{
						_DachuPai.Self.Hide();
					}
					CurrAiPlayer.ReUpdateHandsPai(reoper);
					break;
				
				case _PaiOper.HU:
					DeskData.Self.CurrHuSite = reoper.site;
					_HandsPai.Self.ReOperHu(reoper.site, reoper.pai_val);
					_DachuPai.Self.Hide(true);
					_PaiArr.ReColor();
					_PaiArr.UnLockColor();
					_EffectHelper.Self.HideCurrDachu();
					break;
                case _PaiOper.TING:
					DeskData.Self.isTingpai[reoper.site] = true;
					_DachuPai.Self.ReShowOper(reoper.site, reoper.pai_val, reoper.oper);
					// As in G_Oper, a local ting closes hand events so later discards come from
					// the tick handler.
					if (reoper.site == DeskHelper.Self.MySite)
					{
						_HandsPai.Self.TingColor();
						_HandsPai.Self.OpenEvents(false);
                    }
					break;
                default:
					break;
            }
        }
	}
}
