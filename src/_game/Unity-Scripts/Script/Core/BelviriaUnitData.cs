/// <summary>
/// Plain data for one unit: its names, tile pack, price and availability flags.
/// </summary>
public struct BelviriaUnitData
{
	public string unitID;
	public string unitName;
	public string unitDescription;
	public string tilePack;
	public int price;
	public bool available;
	public bool comingSoon;
	public bool lockedByDefault;
}
