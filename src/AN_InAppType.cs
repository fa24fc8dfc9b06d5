/// <summary>
/// Kinds of in-app product: consumable, non-consumable or subscription.
/// </summary>
public enum AN_InAppType {
	Consumable,
	NonConsumable,
	Subscription
}
