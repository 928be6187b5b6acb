/*
 * Checks the static text lookup. Each test resets the host and starts in English. A new StringMap
 * component then serves as the table that getText reads, before and after cycling languages, and
 * with the table or the key missing.
 */
using UnityEngine;
using Xunit;

public class StringMapTests
{
	public StringMapTests()
	{
		Host.Reset();
		StringMap.language = StringMap.Language.English;
	}

	[Fact]
	public void GetTextAnswersInTheChosenLanguage()
	{
		StringMap map = new GameObject("StringMap").AddComponent<StringMap>();

		Assert.Equal("Alarm! Enemies in the area!", StringMap.getText("ID_CHAT_ALARM"));
		map.jumpToNextLanguage();
		Assert.Equal("Alarme! Inimigos na área!", StringMap.getText("ID_CHAT_ALARM"));
		map.jumpToNextLanguage();
		Assert.Equal("You", StringMap.getText("You"));
	}

	[Fact]
	public void GetTextMarksAnUnknownKeyAndAMissingTable()
	{
		// With the static instance cleared, getText answers with a marker string. The expectations
		// after the next AddComponent depend on a new component setting the instance again.
		StringMap.instance = null;
		Assert.Equal("instance null", StringMap.getText("You"));

		new GameObject("StringMap").AddComponent<StringMap>();

		Assert.Equal("*: NO_SUCH_KEY", StringMap.getText("NO_SUCH_KEY"));
		Assert.Equal("Arg Null", StringMap.getText(null));
	}
}
