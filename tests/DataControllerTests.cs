/*
 * Clears world 1's three stages with fewer flags each time, saves, reloads and checks the stars
 * (6, consistent with 3 + 2 + 1), the flags of 1-12, world 2 opening and one gallery notice.
 */
using UnityEngine;
using Xunit;

public class DataControllerTests : TestBase
{
	[Fact]
	public void StageClearIsSavedAndOpensTheNextWorld()
	{
		DataController.ClearStage(1, 11, true, true);
		DataController.ClearStage(1, 12, true, false);
		DataController.ClearStage(1, 13, false, false);
		Garvevik.SaveDataManager.Save();
		// Reload drops the values held in memory, so the asserts read back what Save wrote to the
		// file.
		PlayerPrefs.Reload();

		Assert.Equal(6, DataController.CountAllStar());
		Assert.True(DataController.GetAchievement(1, 12, AchieveEnum.all_item_clear));
		Assert.False(DataController.GetAchievement(1, 12, AchieveEnum.no_miss_clear));
		Assert.True(DataController.GetWorldStatus(2));
		Assert.Equal(2, DataController.GetOpenNewWorld());
		Assert.Equal(1, DataController.GetNewGalleryNotification());
	}
}
