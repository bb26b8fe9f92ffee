/// <summary>
/// Rank-up message (tag "ToastRankUp", built hidden) shown through MainCamera.ShowRankToast: a
/// Toast that names the new rank.
/// </summary>
public class ToastRankUp : Toast {
	/// <summary>
	/// intent is the new rank.
	/// </summary>
	public void SetText(string intent) {
		SetText("<b>Rank up!</b>\n" + intent, 1, -1);
	}
}
