/// <summary>
/// Lists the HTTP requests the game can make, numbered from Version at 0 to AppLinkReward at 16 in
/// declaration order.
/// </summary>
public static class HTTPProtocol {

	/// <summary>
	/// Values 0..16 index MessageManager's protocol table.
	/// </summary>
	public enum EHTTPProtocol {
		Version,
		Join,
		Login,
		LoginAuto,
		ServerMaintenanceCheck,
		UseCash,
		GetCash,
		SettingPush,
		MailInfo,
		MailAccept,
		MailAcceptAll,
		PurchaseItemGMSign,
		PurchaseItemAOS,
		Coupon,
		TutorialClear,
		AppInstallReward,
		AppLinkReward
	}
}
