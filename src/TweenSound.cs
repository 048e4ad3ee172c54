/// <summary>
/// The game's own tween type, named among the tweeners in the type list of CUI.Effects.cs. It carries no value of its own to
/// move: its timing, delay and finish message are the UITweener's.
/// </summary>
public class TweenSound : UITweener
{
	protected override void OnUpdate(float factor) { }
}
