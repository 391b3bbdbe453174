/// <summary>
/// Declares no members, so everything comes from Shop.
/// </summary>
public class GemShop : Shop
{
}
