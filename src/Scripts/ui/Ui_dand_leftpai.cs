/*
 * Shows the number of tiles left to draw in a top-right label on a single, lazily created panel.
 * Show opens the panel and blanks the count through ShowLeftPai's default of 0. Later ShowLeftPai
 * calls print positive counts and blank zero or negative ones. Init clears the label only if the
 * panel already exists, so it never creates the panel.
 */
using UnityEngine;
namespace telrelia
{
	public class Ui_dand_leftpai : UIBase
	{
		#region 
		private static Ui_dand_leftpai self=null;
		public static void StaticHide ()
		{
			if (self != null) {
				self.Hide ();
			}
		}
		public static Ui_dand_leftpai Self {
			get {
				if (self == null) {
					self = new Ui_dand_leftpai ();
					self.LoadGame ();
				}
				return self;
			}
		}
		#endregion
		#region 界面元素
		/// <summary>
		/// 剩余牌
		/// </summary>
		private UILabel lb_leftpai;
		#endregion
		protected override void LoadGame()
		{
			formName = "dand_leftpai";
			base.LoadGame ();
			lb_leftpai = this.TranSelf.FindChild("root/TopRightAnchor/Lb_leftpai").GetComponent<UILabel>();

		}
		/// <summary>
		/// 显示
		/// </summary>
		/// <param name="bfId">Bf identifier.</param>
		public void Show(string bfId,bool IsSort)
		{
			base.Show ();
			//显示未摸牌数
			ShowLeftPai ();
		}

		public override void Hide ()
		{
			base.Hide ();
		}

		/// <summary>
		/// 显示剩余牌
		/// </summary>
		public void ShowLeftPai(int leftPaiNum = 0)
		{
			if (leftPaiNum > 0) {
				lb_leftpai.text = leftPaiNum.ToString ();
			} else {
				lb_leftpai.text = string.Empty;
			}

		}
		public static void Init()
		{
			if (self != null)
			{
				self.lb_leftpai.text = string.Empty;
			}
		}
	}
}
