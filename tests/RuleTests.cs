/*
 * Tests game rules one scenario at a time against a `Game` harness from `GameTest`. Each test
 * builds a state, either a fresh install, a new player or an already playing save, and edits the
 * player data directly through `g.P`. It then calls the managers through `g.D` and `g.M`, or
 * drives them with scripted `Run` steps such as method names, waits and drags. Each test ends by
 * asserting on the resulting data, UI objects or sound counts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void GrowthCatchesUpWholeCyclesAndSkipsGrowType1AndTheInventory()
    {
        Game g = Game.Playing();
        // The seeded plants are changed in place, so the asserts below read the results of
        // `checkGrowthTime` straight from these references.
        SavedPlant dry = g.Plant(0), full = g.Plant(1);
        dry.water_status = 2;
        full.water_status = 80;
        // Both plants start 65 units back. The expected values fit three whole cycles with 5 left
        // over: the full plant loses 3 water, the dry plant's 2 water runs out, and the clock
        // keeps only the remainder.
        dry.cycle_time = g.Ago(65);
        full.cycle_time = g.Ago(65);
        // This plant is placed on frame 0 and is expected to be skipped entirely, so its
        // 65-unit-old clock stays unchanged.
        SavedPlant cactus = new SavedPlant(50, 24, 0, 0, g.Ago(65)) { placed_frame = 0 };
        // This plant keeps the constructor's `placed_frame`. It is not grown, but its clock is
        // expected to be reset to now.
        SavedPlant stored = new SavedPlant(51, 0, 0, 0, g.Ago(65));
        g.P.savedPlants.Add(cactus);
        g.P.savedPlants.Add(stored);
        g.D.checkGrowthTime();
        Assert.Equal(new[] { 2, 0 }, new[] { dry.grow_level, dry.water_status });
        Assert.Equal(new[] { 3, 77 }, new[] { full.grow_level, full.water_status });
        Assert.Equal(g.Ago(5), dry.cycle_time);
        Assert.Equal(g.Ago(65), cactus.cycle_time);
        Assert.Equal(g.Ago(0), stored.cycle_time);
        // With 2 water spent and none left, the dry plant must not report that growth has ended.
        Assert.False(dry.checkGrowthEnd(0));
    }

    [Fact]
    public void AchievementsAreSetOnceAndRewardsAfterTheGuideNeverQueueMinusOne()
    {
        Game g = new Game();
        g.Run("MyLittleTManager.TapToStart", "MyLittleTManager.GuestLogin", "wait 1");
        // A second `Game` on the same directory reloads what the guest login saved, so the count
        // checks that achievements were not added again on load.
        Game again = new Game(g.Dir);
        again.Run("MyLittleTManager.TapToStart", "wait 1");
        Assert.Equal(20, again.P.myAchieves.Count);

        g = Game.Playing();
        g.Run("MyLittleTManager.showAchievePanel");
        for (int i = 0; i < 20; i++)
        {
            // Entry 0 is refilled before every claim because each reward may replace the first
            // entry with the next achievement.
            g.P.myAchieves[0].current_amount = 1000;
            g.Run("MyLittleTManager.getReward 0");
        }
        Assert.Equal(21, g.P.achieve_complete_cnt);
        // Twenty claims in a row must never queue a -1 target into the list.
        Assert.DoesNotContain(g.P.myAchieves, a => a.target_achieve < 0);
    }

    [Fact]
    public void PresentsOpenAtFourEightAndTwelveHeartsAndTheEndingComesOnce()
    {
        Game g = Game.Playing();
        AnimalData[] a = g.P.myAnimals;
        a[2].heart_cnt = 3;
        a[3].heart_cnt = 4;
        a[4].heart_cnt = 11;
        // Animal 4 has its first present taken, and animal 5 its first two. The expected slots are
        // then -1 (3 hearts), 0 (4 hearts), 1 (11 hearts) and 2 (12 hearts).
        a[4].present[0] = true;
        a[5].heart_cnt = 12;
        a[5].present = new[] { true, true, false };
        int[] open = g.M._eventM.checkAnimalEvent();
        Assert.Equal(new[] { -1, 0, 1, 2 }, open.Skip(2).Take(4));
        Assert.Equal(-1, open[1]);

        for (int i = 1; i <= 11; i++)
            a[i].present = new[] { true, true, true };
        Assert.Equal(4, g.M._eventM.checkAnimalEvent()[1]);
        Assert.Equal(36, g.D.findEventInform(7, 4).event_num);
        // Once `endingFlag` is set, slot 1 goes back to -1, so the ending is offered only once.
        g.P.endingFlag = true;
        Assert.Equal(-1, g.M._eventM.checkAnimalEvent()[1]);
    }

    [Fact]
    public void AchievementsCountTheFirstFiveOnlyAndQueueWithArrayNumbers()
    {
        Game g = Game.Playing();
        // Removing targets 15 and 18 and enqueueing twice must bring each back exactly once, with
        // an array number in its own range.
        g.P.myAchieves.RemoveAll(s => s.target_achieve == 15 || s.target_achieve == 18);
        g.D.enqueueAchieve();
        g.D.enqueueAchieve();
        SavedAchieve music = g.P.myAchieves.Single(s => s.target_achieve == 15);
        SavedAchieve feed = g.P.myAchieves.Single(s => s.target_achieve == 18);
        Assert.InRange(music.target_array_num, 0, 4);
        Assert.InRange(feed.target_array_num, 1, 11);

        g.P.myAchieves.RemoveRange(0, 5);
        // With the first five entries gone, a Talking event must not count, and the list must not
        // shift.
        Assert.False(g.D.addAchieve((int)AchieveTarget.Talking));
        Assert.Equal(6, g.P.myAchieves[0].target_achieve);
        g.P.myAchieves.Insert(0, new SavedAchieve { target_achieve = 17, target_array_num = 3 });
        // Progress counts only when both the target and the array number match, so array number 2
        // misses the entry with array number 3.
        Assert.False(g.D.addAchieve(17, 2));
        // The non-short-circuit `|` makes all three calls run, so `current_amount` reaches 3.
        Assert.True(g.D.addAchieve(17, 3) | g.D.addAchieve(17, 3) | g.D.addAchieve(17, 3));
        Assert.Equal(3, g.P.myAchieves[0].current_amount);

    }

    [Fact]
    public void FishingPaysTheGuideTopPrizeAndEachTapAddsTheRoundsPower()
    {
        Game g = Game.NewPlayer();
        FishingManager f = g.M._fishingM;
        g.P.worm_cnt = 2;
        g.Run("FishingManager.fishingStart");
        // A new player's first cast is expected to offer the top prize of 10000.
        Assert.Equal(10000, f.max_fishing_gold);
        Assert.InRange(f.guage_up_power, 0.036f, 0.093f);
        g.Run("wait 5", "FishingManager.OnPointerDown null");
        // The second tap uses a raised power, so one press fills the gauge and ends the round in
        // state 5 with the full 10000.
        f.guage_up_power = 0.7f;
        g.Run("FishingManager.OnPointerDown null");
        Assert.Equal(5, f.fishingState);
        Assert.Equal(10000, f.earning_gold);

        // After 3.6 units at least one coin is still more than 50 away from the goal. After 3
        // more, every coin must be within 50.
        g.Run("wait 3.6");
        Vector3 goal = f.goldGoalTr.position;
        Assert.Contains(Enumerable.Range(0, f.goldMotionTr.childCount), i => Vector2.Distance(f.goldMotionTr.GetChild(i).position, goal) > 50f);
        g.Run("wait 3");
        for (int i = 0; i < f.goldMotionTr.childCount; i++)
            Assert.True(Vector2.Distance(f.goldMotionTr.GetChild(i).position, goal) < 50f);
    }

    [Fact]
    public void InventoryPagesHoldSixPlantsThenDecos()
    {
        Game g = Game.Playing();
        // Seven stored plants and one deco fill page 1 with six plants, so page 2 holds one plant
        // and the deco and leaves its third slot off.
        for (int i = 0; i < 7; i++)
            g.P.savedPlants.Add(new SavedPlant(60 + i, i, 0, 0, g.Ago(0)));
        g.P.savedDecos.Add(new SavedDeco(1, 3, 0));
        EditManager edit = g.M._editM;
        g.Run("MyLittleTManager.EditModeOn");
        Assert.True(edit.nextInvenBtn.activeSelf);
        Assert.False(edit.prevInvenBtn.activeSelf);
        g.Run("EditManager.nextInventory");
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => edit.invenList.transform.GetChild(i).gameObject.activeSelf));
        Assert.True(edit.prevInvenBtn.activeSelf);
        Assert.False(edit.nextInvenBtn.activeSelf);
        // Slot 1 on page 2 is the deco, so selecting it must place that deco on frame 0.
        g.Run("EditManager.selectInventoryItem 1");
        Assert.Equal(0, g.P.savedDecos[0].placed_frame);
    }

    [Fact]
    public void APlantLeftOnARedAreaGoesBackToTheInventoryOnce()
    {
        Game g = Game.Playing();
        SavedPlant p = g.Plant(2);
        // The plant is dragged from its own spot to x = 6.8 on the same row, where its edit area
        // must report that it cannot be fixed.
        g.Run("MyLittleTManager.EditModeOn", "drag " + p.placed_x + " " + p.placed_y + " 6.8 " + p.placed_y);
        Assert.False(g.M._editM.currentEditObj.transform.GetChild(1).GetComponent<EditArea>().canFixed);
        g.Run("MyLittleTManager.EditModeOff", "wait 1");
        // Leaving edit mode on that red area sends the plant back to the inventory. The asserts
        // then expect 4 loaded plants and a fail sound played exactly once.
        Assert.Equal(-1, g.P.savedPlants.Single(s => s.plant_seq == p.plant_seq).placed_frame);
        Assert.Null(g.M._editM.currentEditObj);
        Assert.Equal(4, g.M._plantM.loadedPlant.Count);
        Assert.Equal(1, g.M.soundSources[(int)SoundTarget.Fail].PlayCount);
    }

    [Fact]
    public void ResetDataDeletesTheLocalFileInLocalMode()
    {
        Game g = new Game();
        // The platform is set before login so that the data is saved to `playerdata.json` in the
        // game directory, which `DataInit` must then delete.
        Application.platform = RuntimePlatform.OSXPlayer;
        g.Run("MyLittleTManager.TapToStart", "MyLittleTManager.GuestLogin", "wait 1");
        string path = Path.Combine(g.Dir, "playerdata.json");
        Assert.True(File.Exists(path));
        g.Run("DataManager.DataInit");
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void CancelAtTheFirstPresetKeepsTheLeftArrowHidden()
    {
        Game g = new Game();
        // Cancelling right after opening the preset picker must leave it on the first preset, with
        // only the right arrow showing.
        g.Run("MyLittleTManager.TapToStart", "MyLittleTManager.GuestLogin", "wait 1", "SelectPreset.SelectPresetEvent", "SelectPreset.CancelPresetEvent");
        SelectPreset sp = Game.Get<SelectPreset>();
        Assert.False(sp.leftBtn.activeSelf);
        Assert.True(sp.rightBtn.activeSelf);
    }

    [Fact]
    public void AWitheredRainbowFlowerKeepsItsSpriteAndAllUpdatePlantRefreshesEveryPlant()
    {
        Game g = Game.Playing();
        PlantManager pm = g.M._plantM;
        // Type 28 with no water is a withered plant. Its body is expected to be a `SpriteRenderer`
        // using size 0, color 0 of that type's sprites, with no `MeshRenderer`.
        SavedPlant rainbow = new SavedPlant(70, 28, 0, 1, g.Ago(0)) { placed_frame = 0, water_status = 0 };
        g.P.savedPlants.Add(rainbow);
        GameObject obj = pm.CreatePlant(rainbow, true);
        Transform body = obj.transform.GetChild(0);
        MeshRenderer mesh;
        Assert.False(body.TryGetComponent(out mesh));
        Assert.Same(pm.plantAllSprites[28].plantSizes[0].plantColors[0], body.GetComponent<SpriteRenderer>().sprite);

        // Plants 0 and 1 reach stage 2 (a new look): the first one's rebuild must not skip the second.
        for (int i = 0; i < 2; i++)
            g.Plant(i).grow_level = 2 * new[] { 6, 9, 15 }[g.Plant(i).size_level];
        pm.AllUpdatePlant();
        for (int i = 0; i < 2; i++)
            Assert.Equal(0.8f, pm.loadedPlant.Single(e => e.myPlant == g.Plant(i)).transform.localScale.x, 2);
    }
}
