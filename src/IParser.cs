/// <summary>
/// A model that reads its state from the seed or a reply (GearKnights, GearWeaponry, Arm), e.g.
/// ((IParser)GearManager.Instance().GearKnights).Parse(seed). IsParseValid tells whether the last
/// Parse found usable data.
/// </summary>
public interface IParser
{
	void Parse(HashObject data);

	bool IsParseValid();
}
