using Zenletia.Support;

namespace Zenletia.Battle
{
	/// <summary>
	/// The battle ready popup (the prefab "BattleReadyLayer"). It holds the battle guide
	/// (BattleTutorialUI), shown by itself at the first view and by the help button at any time.
	/// </summary>
	public class BattleOptionUI : LayerManager
	{
		private BattleTutorialUI tutorial;

		public override void Initialize(params object[] param)
		{
			base.Initialize(param);
			Show();

			tutorial = GetComponentInChildren<BattleTutorialUI>(true);
			tutorial.Init();
			if (tutorial.IsFirstView())
			{
				tutorial.Show(null);
			}
		}

		private void OnClickHelp()
		{
			tutorial.Show(null);
		}
	}
}
