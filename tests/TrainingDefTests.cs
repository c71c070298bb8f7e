// TrainingDef: the event point steps read from a reply.
using System.Collections.Generic;
using Xunit;

public class TrainingDefTests
{
	[Fact]
	public void ItemStepKeepsPointsRewardAndStory()
	{
		Dictionary<string, object> story = new Dictionary<string, object> { { "title", "t" } };
		// Counter points and reward fields are given as longs. is_get is a bool here and a number
		// in the next fact, so both forms must be read.
		TrainingDef.EventTrainingResultData step = TrainingDef.EventTrainingResultData.getConvertJsonData(new Dictionary<string, object>
		{
			{ "is_get", true }, { "start_counter_point", 30L }, { "end_counter_point", 80L }, { "effort_point", 100L },
			{ "reward_type", 1L }, { "reward_item_id", 5L }, { "reward_value", 3L }, { "reward_name", "ticket" }, { "story_data", story },
		});
		Assert.True(step.isGet);
		Assert.Equal(30, step.startPoint);
		Assert.Equal(80, step.endPoint);
		Assert.Equal(100, step.effortPoint);
		Assert.Equal(TrainingDef.RewardType.ITEM, step.rewardData.rewardType);
		Assert.Equal(5, step.rewardData.rewardItemID);
		Assert.Equal(3, step.rewardData.rewardValue);
		Assert.Equal("ticket", step.rewardData.rewardName);
		// With reward_type 1 (ITEM) no memory data is built, and Assert.Same checks that the story
		// dictionary is kept by reference, not copied.
		Assert.Null(step.rewardData.rewardMemoryData);
		Assert.Same(story, step.storyJson);
	}

	[Fact]
	public void MemoryStepIsNamedAfterTheMemory()
	{
		// With reward_type 2 (MEMORY) the name comes from memory_reward_data, so reward_name
		// "unused" is ignored. is_get 0 reads as false, and a missing story_data leaves storyJson
		// null.
		TrainingDef.EventTrainingResultData step = TrainingDef.EventTrainingResultData.getConvertJsonData(new Dictionary<string, object>
		{
			{ "is_get", 0L }, { "reward_type", 2L }, { "reward_item_id", 7L }, { "reward_value", 1L }, { "reward_name", "unused" },
			{ "memory_reward_data", new Dictionary<string, object> { { "memory_name", "mem" }, { "rarity", 4L }, { "set_chara_name_list", new Dictionary<string, object>() } } },
		});
		Assert.False(step.isGet);
		Assert.Equal(TrainingDef.RewardType.MEMORY, step.rewardData.rewardType);
		Assert.Equal("mem", step.rewardData.rewardName);
		Assert.Equal(4, step.rewardData.rewardMemoryData.rarity);
		Assert.Null(step.storyJson);
	}
}
