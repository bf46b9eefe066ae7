// 本体ゲームの代役 (stand-in for the host game): the contribution types that the plug-in uses.
using System.Windows.Forms;
using System.Xml;

namespace freetrain.contributions
{
	/// <summary>
	/// 駅の種類。id が駅データに書かれる
	/// </summary>
	public class StationContribution
	{
		public readonly string id;

		public StationContribution( string id ) { this.id = id; }
	}
}

namespace freetrain.contributions.others
{
	/// <summary>
	/// メニュー拡張。本体が plugin.xml の &lt;contribution&gt; 要素から作り、mergeMenu を呼ぶ
	/// </summary>
	public abstract class MenuContribution
	{
		protected MenuContribution( XmlElement e ) {
		}

		public abstract void mergeMenu( MainMenu containerMenu );
	}
}
