using Xunit;

public class XMLNodeTests
{
	// GlobalSetting reads its settings by paths such as "GlobalSetting>0>GlobalInfoId>0>@value":
	// a name gives a list of nodes, a number picks one node of that list, "@value" an attribute.
	[Fact]
	public void GetValueWalksNamesAndListIndexes()
	{
		XMLNode idNode = new XMLNode();
		idNode["@value"] = "7";
		XMLNodeList ids = new XMLNodeList();
		ids.Push(new XMLNode());
		ids.Push(idNode);
		XMLNode setting = new XMLNode();
		setting["GlobalInfoId"] = ids;
		XMLNodeList settings = new XMLNodeList();
		settings.Push(setting);
		XMLNode root = new XMLNode();
		root["GlobalSetting"] = settings;

		Assert.Equal("7", root.GetValue("GlobalSetting>0>GlobalInfoId>1>@value"));
		Assert.Null(root.GetValue("GlobalSetting>0>GlobalInfoId>0>@value"));
		Assert.Same(ids, root.GetNodeList("GlobalSetting>0>GlobalInfoId"));
	}
}
