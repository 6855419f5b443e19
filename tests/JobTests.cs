/*
 * Drives the garden game end to end through its own command strings and checks the results in
 * player data, UI objects, the saved cloud JSON, the log and the recorded calls of the purchasing,
 * sign-in and sharing services. Each test builds a Game, which resets the engine and the services,
 * points the data path at a new folder and loads a scene. Most tests start from Game.Playing or
 * Game.NewPlayer, so the login, preset and guide steps have already run. A test that builds new
 * Game(g.Dir) restarts on the same folder to see what the first run saved. GameTest.Dispose then
 * fails any test whose game code threw on the loop.
 */
using System;
using System.IO;
using System.Linq;
using GardenPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the game, driven by the player's commands.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Expects the transform to carry a UI Text; the Text's string is what the assertions compare
    /// against fixed wording.
    /// </summary>
    static string TextOf(Transform t) { return t.GetComponent<Text>().text; }

    [Fact]
    public void LaunchLoadsPlaySceneTablesAndTime()
    {
        // Starts from PrepareScene instead of PlayScene, so this test also covers the switch to
        // PlayScene and the loading of the tables and the time on launch.
        Game g = new Game(scene: "PrepareScene");
        Engine.Wait(0.5f);
        Assert.Equal("PlayScene", Engine.CurrentScene);
        Assert.NotEmpty(g.D.plantInformData.plants);
        Assert.Equal("Play as Guest", TextOf(g.M.loginPanel.transform.GetChild(1)));
        Assert.Equal("Settings", Game.Get<LanguageMaster>().config_panel_texts[0].text);
        // UTime.Offline is false after the Game constructor, so the time source counts as online
        // here and is expected within one minute of the local clock.
        Assert.False(g.D.serverTime.offlineFlag);
        Assert.InRange((g.D.serverTime.Now - DateTime.Now).TotalMinutes, -1, 1);
        Assert.Contains("Tap to Start", g.Screen);
    }

    [Fact]
    public void GuestIsSavedToTheCloudAndLoadedOnTheNextLaunch()
    {
        // From these tests loginState 0 means guest, 1 Google, 2 Facebook and 4 the local-file
        // mode, and currentGameState 0 is tap-to-start, 1 the login panel and 2 in the garden.
        Game g = Game.Playing();
        string uid = g.P.user_id;
        Assert.Equal(0, g.D.loginState);
        Assert.Contains(uid, g.Cloud);

        // Same Dir, so the restart reads the firebase_database.json written above; TapToStart
        // alone has to be enough, with no login and no preset panel, because the save is found.
        Game again = new Game(g.Dir);
        again.Run("MyLittleTManager.TapToStart", "wait 1");
        Assert.False(again.M.loginPanel.activeSelf);
        Assert.Equal(2, again.M.currentGameState);
        Assert.Equal(uid, again.P.user_id);
        Assert.Equal(0, again.P.selected_preset_num);
        // The five plants are those of preset 0, placed by NewPlayer and the guide and now loaded
        // from the save.
        Assert.Equal(5, again.M._plantM.loadedPlant.Count);
        Assert.False(again.M.guideMode);
    }

    [Fact]
    public void GoogleAndFacebookSignInOrReturnToTheLoginPanel()
    {
        Game g = new Game();
        g.Run("MyLittleTManager.TapToStart", "MyLittleTManager.GoogleLogin", "wait 1");
        Assert.Equal(1, g.D.loginState);
        Assert.Equal(2, g.M.currentGameState);

        // Each failing outcome is set on both sign-in services before the taps, and both must
        // leave the player on the login panel with the waiting panel hidden.
        foreach (string outcome in new[] { "cancel", "fail" })
        {
            g = new Game();
            Google.GoogleSignIn.StubOutcome = outcome;
            Facebook.Unity.FB.StubOutcome = outcome;
            g.Run("MyLittleTManager.TapToStart", "MyLittleTManager.GoogleLogin", "wait 1");
            Assert.False(g.M.loginingPanel.activeSelf);
            g.Run("MyLittleTManager.FacebookLogin", "wait 1");
            Assert.False(g.M.loginingPanel.activeSelf);
            Assert.True(g.M.loginPanel.activeSelf);
            Assert.Equal(1, g.M.currentGameState);
        }

        // g is still the game from the last pass ("fail"), so this checks that a good Facebook
        // answer after a failure still signs in.
        Facebook.Unity.FB.StubOutcome = "ok";
        g.Run("MyLittleTManager.FacebookLogin", "wait 1");
        Assert.Equal(2, g.D.loginState);
        Assert.Equal(2, g.M.currentGameState);

        // A guest who links Facebook later keeps the user_id made as a guest, so the saved garden
        // stays theirs.
        g = Game.NewPlayer();
        string guest = g.P.user_id;
        g.Run("MyLittleTManager.FacebookLogin", "wait 1");
        Assert.Equal(2, g.D.loginState);
        Assert.Equal(guest, g.P.user_id);
    }

    [Fact]
    public void LocalFileModeWritesAndReadsPlayerdataJson()
    {
        // The platform variable is process-wide; its old value is kept and put back in finally so
        // that later tests don't run in local-file mode.
        string platform = Environment.GetEnvironmentVariable("GARDEN_PLATFORM");
        Environment.SetEnvironmentVariable("GARDEN_PLATFORM", "OSXPlayer");
        try
        {
            Game g = new Game();
            // "pause" is what makes the game write playerdata.json here; without it the file read
            // below would hold nothing yet.
            g.Run("MyLittleTManager.TapToStart", "MyLittleTManager.GuestLogin", "wait 1", "SelectPreset.ConfirmPresetEvent", "wait 2", "pause");
            Assert.Equal(4, g.D.loginState);
            string path = Path.Combine(g.Dir, "playerdata.json");
            // Spaces are removed so the check holds whatever indenting the JSON writer uses.
            Assert.Contains("\"selected_preset_num\":0", File.ReadAllText(path).Replace(" ", ""));

            Game again = new Game(g.Dir);
            again.Run("MyLittleTManager.TapToStart", "wait 1");
            Assert.Equal(0, again.P.selected_preset_num);
            Assert.Equal(5, again.P.savedPlants.Count);
        }
        finally { Environment.SetEnvironmentVariable("GARDEN_PLATFORM", platform); }
    }

    [Fact]
    public void PresetPanelPlacesThePresetAndStartsTheGuide()
    {
        Game g = new Game();
        g.Run("MyLittleTManager.TapToStart", "MyLittleTManager.GuestLogin", "wait 1");
        SelectPreset sp = Game.Get<SelectPreset>();
        Assert.True(sp.gameObject.activeSelf);
        // From preset 0, two steps right reach the last preset and hide the right button; one step
        // left then selects preset 1, the Meadow Garden.
        g.Run("SelectPreset.RightEvent", "SelectPreset.RightEvent");
        Assert.False(sp.rightBtn.activeSelf);
        g.Run("SelectPreset.LeftEvent", "SelectPreset.SelectPresetEvent");
        Assert.True(sp.confirmBtn.activeSelf);
        Assert.Equal("Start with the Meadow Garden?", sp.selectText.text);
        // Cancel and select again first, to show that cancelling leaves the choice open.
        g.Run("SelectPreset.CancelPresetEvent", "SelectPreset.SelectPresetEvent", "SelectPreset.ConfirmPresetEvent", "wait 2");
        Assert.Equal(1, g.P.selected_preset_num);
        // Preset 1 brings plant ids 5 to 9; they are sorted because the load order of the plants
        // is not fixed.
        Assert.Equal(new[] { 5, 6, 7, 8, 9 }, g.M._plantM.loadedPlant.Select(p => p.myPlant.plant_id).OrderBy(i => i));
        Assert.False(sp.gameObject.activeSelf);
        Assert.True(g.M._guideM.welcomeNewUser.activeSelf);
        Assert.True(g.M.guideMode);
    }

    [Fact]
    public void GuideRunsToTheEndAndIsSaved()
    {
        Game g = Game.NewPlayer();
        GuideManager guide = g.M._guideM;
        string[][] steps = Game.GuideSteps;
        // Each GuideSteps entry is run alone so the state between steps can be checked: after
        // watering, guide_state is 2 and every plant is at 100 water.
        g.Run(steps[0]);
        Assert.Equal(2, guide.guide_state);
        Assert.All(g.P.savedPlants, p => Assert.Equal(100, p.water_status));
        g.Run(steps[1]);
        Assert.Equal(1, g.P.myFoodCnt[1]);
        Assert.True(guide.guideWeedsP.gameObject.activeSelf);
        g.Run(steps[2]);
        Assert.Equal(4, guide.guide_state);
        Assert.False(g.M.sickle.activeSelf);
        // The sickle step ends with one worm, the bait the fishing step uses next.
        Assert.Equal(1, g.P.worm_cnt);
        int gold = g.Gold;
        g.Run(steps[3]);
        Assert.Equal("You earned 10000 G!", TextOf(g.M._fishingM.resultPanel.transform.GetChild(0).GetChild(0)));
        // The fishing reward is 10000; the upper bound leaves 100 for bubble coins that pop during
        // the waits.
        Assert.InRange(g.Gold, gold + 10000, gold + 10100);
        g.Run(steps[4]);
        Assert.Equal(5, guide.guide_state);
        g.Run(steps[5]);
        Assert.Equal(1, g.M.selectedAnimal);
        Assert.True(g.M._eventM.foodPanel.activeSelf);
        g.Run(steps[6]);
        Assert.Equal(1, g.P.myAnimals[1].heart_cnt);
        Assert.Equal(8, guide.guide_state);
        g.Run(steps[7]);
        Assert.True(g.M.achievePanel.activeSelf);
        gold = g.Gold;
        g.Run(steps[8]);
        // The guide reward is 1000 gold, again with a little room for bubbles.
        Assert.InRange(g.Gold, gold + 1000, gold + 1100);
        Assert.False(g.M.guideMode);
        Assert.False(guide.gameObject.activeSelf);
        // Finishing the guide must leave every achievement with a target above zero, and the cloud
        // save must count one completed achievement.
        Assert.DoesNotContain(g.P.myAchieves, a => a.target_achieve <= 0);
        Assert.Contains("\"achieve_complete_cnt\": 1", g.Cloud);
    }

    [Fact]
    public void PlantsGrowAndDryTintsFollowWaterAndTheRainbowRevives()
    {
        Game g = Game.Playing();
        SavedPlant p = g.Plant(0);
        // Water 80 and a cycle started 41 minutes ago; after the wait the test expects grow level
        // 2 and water 78, a level that shows the littledry tint.
        p.water_status = 80;
        p.cycle_time = g.Ago(41);
        g.Run("wait 61");
        Assert.Equal(2, p.grow_level);
        Assert.Equal(78, p.water_status);
        EditPlant ep = g.M._plantM.loadedPlant.First(e => e.myPlant == p);
        Assert.Equal(g.M._plantM.littledryColor, Game.Tint(ep));

        g.Run("MyLittleTManager.WateringModeActive");
        Assert.True(g.M.wateringBtn.activeSelf);
        // Plant 1 is set to 0 water; WateringAllPlant fills plant 0 to 100 and back to white but
        // leaves plant 1 at 0, and only the reward ad 7 brings it back, to 36.
        g.Plant(1).water_status = 0;
        g.Run("MyLittleTManager.WateringAllPlant", "wait 1");
        Assert.Equal(100, p.water_status);
        Assert.Equal(Color.white, Game.Tint(ep));
        Assert.Equal(0, g.Plant(1).water_status);

        g.Run("Admob1N1Manager.ShowRewardAd 7", "wait 1");
        Assert.Equal(36, g.Plant(1).water_status);
    }

    [Fact]
    public void BubblesPayWhenTappedOrPoppedAndOffFramePlantsPayDirectly()
    {
        Game g = Game.Playing();
        Bubble b = null;
        // Steps up to 200 frames until a bubble exists; if none shows, b stays null and the test
        // fails on b.transform.
        for (int i = 0; i < 200 && b == null; i++)
        {
            Engine.Step();
            b = Game.Get<Bubble>();
        }
        int gold = g.Gold;
        Engine.Tap(b.transform.position);
        Assert.True(b.GoneFlag);
        // At least the bubble's own gold, since other bubbles may pay in the same frames.
        Assert.True(g.Gold >= gold + b.myGold);

        // Reward ad 4 opens frame 1, and nextFrame moves the camera there; frame 0's plants are
        // now off screen.
        g.Run("Admob1N1Manager.ShowRewardAd 4", "wait 1", "MyLittleTManager.nextFrame");
        Assert.Equal(1, g.M.currentFrame);
        g.Run("wait 1");
        gold = g.Gold;
        g.Run("wait 10");
        // Gold still rises while no bubble exists at all, so off-frame plants pay without bubbles.
        Assert.True(g.Gold > gold);
        Assert.Null(Game.Get<Bubble>());
    }

    [Fact]
    public void EditTheGardenPlaceDragFlipPutBackAndAFullFrame()
    {
        Game g = Game.Playing();
        // Buys plant 0 and deco 2 into the inventory; edit mode lists both, hence the second
        // inventory entry is active.
        g.Run("StoreManager.purchasePlant 0", "StoreManager.purchaseDeco 2", "MyLittleTManager.EditModeOn");
        EditManager edit = g.M._editM;
        Assert.True(edit.inventoryPanel.activeSelf);
        Assert.True(edit.invenList.transform.GetChild(1).gameObject.activeSelf);
        g.Run("EditManager.selectInventoryItem 0");
        GameObject obj = edit.currentEditObj;
        // The drag takes the new plant from 0,2.3 to 1,-3; after flip and confirm it is on frame 0
        // at x about 1, flipped.
        g.Run("drag 0 2.3 1 -3", "EditManager.editFlip", "EditManager.editConfirm");
        SavedPlant placed = g.P.savedPlants.Last();
        Assert.Equal(0, placed.placed_frame);
        Assert.Equal(1f, placed.placed_x, 1);
        Assert.True(placed.flip_flag);

        // The plant has left the inventory, so entry 0 is now the deco, and selecting it places it
        // on frame 0.
        g.Run("EditManager.selectInventoryItem 0");
        Assert.Contains(g.P.savedDecos, d => d.placed_frame == 0);

        // Tapping the plant at 1,-3 selects it again; putting it back sets placed_frame -1 and
        // destroys its object, which == null detects.
        g.Run("tap 1 -3", "EditManager.editPutinInven", "wait 1");
        Assert.Equal(-1, g.P.savedPlants.Last().placed_frame);
        Assert.True(obj == null);

        // Cancel on a fresh selection keeps the plant in the inventory and adds no loaded plant.
        g.Run("EditManager.selectInventoryItem 0", "EditManager.editCancel", "wait 1");
        Assert.Equal(-1, g.P.savedPlants.Last().placed_frame);
        Assert.Equal(5, g.M._plantM.loadedPlant.Count);

        SavedPlant field = g.Plant(0);
        // The parent of a plant's EditPlant is the object that moves in edit mode; child 0 is its
        // sprite, which flip turns, and child 1 is its EditArea.
        Transform fieldObj = g.M._plantM.loadedPlant.First(e => e.myPlant == field).transform.parent;
        Vector3 from = fieldObj.position, at = fieldObj.GetChild(0).position;
        string drag = $"drag {at.x} {at.y} {at.x + 1} {at.y - 1}", back = $"drag {at.x + 1} {at.y - 1} {at.x} {at.y}";
        // Drag, flip, then cancel: position, rotation and the area marker must all return to how
        // they were.
        g.Run(drag, "EditManager.editFlip", "EditManager.editCancel");
        Assert.Equal(from, fieldObj.position);
        Assert.Equal(Vector3.zero, fieldObj.GetChild(0).localEulerAngles);
        Assert.False(fieldObj.GetChild(1).GetComponent<EditArea>().areaSprite.enabled);
        g.Run(drag, "EditManager.editConfirm");
        // field was read before the moves, so the expected level is built from it; the level added
        // between the two moves must survive the second confirm.
        g.Plant(0).grow_level += 5;
        g.Run(back, "EditManager.editConfirm");
        Assert.Equal(field.grow_level + 5, g.Plant(0).grow_level);

        // Seven extra plants on frame 0 fill it, so placing one more from the inventory has to be
        // refused with the full-frame notice.
        for (int i = 0; i < 7; i++)
            g.P.savedPlants.Add(new SavedPlant(100 + i, 0, 0, 0, g.Ago(0)) { placed_frame = 0 });
        Transform deco = g.M._plantM.loadedDeco[0].transform;
        g.Run("MyLittleTManager.EditModeOff", "MyLittleTManager.EditModeOn", "wait 1");
        // The deco is expected to keep still while edit mode is on and to move again once edit
        // mode is off.
        Vector3 still = deco.localPosition;
        g.Run("wait 3", "EditManager.selectInventoryItem 0");
        Assert.Equal(still, deco.localPosition);
        Assert.Equal("화분이 가득 찼습니다.", g.Notice);
        g.Run("MyLittleTManager.EditModeOff", "wait 3");
        Assert.False(g.M.editMode);
        Assert.False(edit.inventoryPanel.activeSelf);
        Assert.NotEqual(still, deco.localPosition);
    }

    [Fact]
    public void GoldShopBuysPlantsDecosAndFramesWithColoursAndLocks()
    {
        Game g = Game.Playing();
        StoreManager store = Game.Get<StoreManager>();
        g.P.gold = 100000;
        // The colour button is passed as a path from StoreManager.tabGroupTrs; picking colour 1 on
        // item 2 applies to that purchase only, so plant 3 keeps colour 0, for 900 + 1200 gold in
        // all.
        g.Run("Shop.SetActive true", "StoreManager.changeColor @StoreManager.tabGroupTrs/0/2/5/0", "StoreManager.purchasePlant 2", "StoreManager.purchasePlant 3");
        Assert.Equal(1, g.P.savedPlants[5].color_id);
        Assert.Equal(0, g.P.savedPlants[6].color_id);
        g.GoldIs(100000 - 900 - 1200);
        // Two taps on the deco's colour button give colour 2.
        g.Run("StoreManager.changeColor @StoreManager.tabGroupTrs/1/0/5/0", "StoreManager.changeColor @StoreManager.tabGroupTrs/1/0/5/0", "StoreManager.purchaseDeco 0");
        Assert.Equal(2, g.P.savedDecos[0].color_id);
        g.Run("StoreManager.purchaseFrame 3");
        Assert.Equal(3, g.P.myframes[1]);
        Assert.True(store.purchasedNoticeBanner.activeSelf);

        // With 10 gold the purchase is refused with the banner and the plant count stays at 7.
        g.P.gold = 10;
        g.Run("StoreManager.purchasePlant 0");
        Assert.True(store.notenoughMoneyAlertBanner.activeSelf);
        Assert.Equal(7, g.P.savedPlants.Count);

        // On tab 0, child 7 of an item is its lock: item 1 shows it and item 0 does not.
        g.Run("StoreManager.showTab 0");
        Assert.True(store.tabGroupTrs[0].GetChild(1).GetChild(7).gameObject.activeSelf);
        Assert.False(store.tabGroupTrs[0].GetChild(0).GetChild(7).gameObject.activeSelf);

        // With the first 13 frame slots owned, another frame purchase shows the cannot-buy-more
        // banner.
        for (int i = 0; i < 13; i++)
            g.P.myframes[i] = 1;
        g.Run("StoreManager.purchaseFrame 1");
        Assert.True(store.cantMoreFrameBanner.activeSelf);
    }

    [Fact]
    public void FramesLoadAndVisitTheAdFrameAndTheCamera()
    {
        Game g = Game.Playing();
        g.P.gold = 100000;
        // Buying frame 2 and ad 4 leave frames 0 and 2 at 1 and frame 1 at 2.
        g.Run("StoreManager.purchaseFrame 2", "Admob1N1Manager.ShowRewardAd 4", "wait 1");
        Assert.Equal(new[] { 1, 2, 1, 0 }, g.P.myframes.Take(4));
        Assert.True(g.M.framePlaces[2].activeSelf);
        // Three nextFrame calls stop at frame 2, the last one open, so the next button hides and
        // the camera sits at x 80.
        g.Run("MyLittleTManager.nextFrame", "MyLittleTManager.nextFrame", "MyLittleTManager.nextFrame", "wait 3");
        Assert.Equal(2, g.M.currentFrame);
        Assert.Equal(80f, g.M._panZoom.transform.position.x, 1);
        Assert.False(g.M.nextFrameBtn.activeSelf);

        g.Run("MyLittleTManager.zoomOut", "wait 10");
        Assert.True(g.M.zoomOutMode);
        Assert.Equal(30f, Camera.main.orthographicSize, 0);
        g.Run("MyLittleTManager.zoomIn", "wait 10");
        Assert.Equal(11.63f, Camera.main.orthographicSize, 0);
        // Thirty scroll steps push the zoom to its limit, zoomOutMin.
        g.Run(Enumerable.Repeat("scroll 1", 30).ToArray());
        Assert.Equal(g.M._panZoom.zoomOutMin, Camera.main.orthographicSize, 2);
        // Dragging one unit left moves the camera one unit right.
        g.Run("drag 80 0 79 0");
        Assert.Equal(81f, g.M._panZoom.transform.position.x, 1);
        g.Run("drag 80 0 70 0");
        // A ten-unit drag is held at the edge: 80 + 6 − 3.6 × 1080 / 1920 = 86 − 2.025 = 83.975.
        Assert.Equal(80f + 6f - 3.6f * 1080f / 1920f, g.M._panZoom.transform.position.x, 1);
        g.Run("scroll -2");
        Assert.Equal(g.M._panZoom.zoomOutMin + 2f, Camera.main.orthographicSize, 2);
    }

    [Fact]
    public void CashShopIsUnpaidByDefaultAndPaysWhenTheTestSetsIt()
    {
        Game g = Game.Playing();
        int gold = g.Gold;
        // The test expects Commands.Run to refuse each of these with ArgumentException, so a
        // payment result can only arrive through the store's own callbacks.
        foreach (string answer in new[] { "CashStoreManager.purchaseGold_complete", "CashStoreManager.purchasePackageComplete 3",
            "DataManager.AddIapInform t1 gold_55000", "Purchaser.ProcessPurchase null", "Purchaser.ConfirmPendingPurchase gold_55000" })
            Assert.Throws<ArgumentException>(() => g.Run(answer));
        // UnityPurchasing.StubPays is false after StubReset, so the purchase ends in
        // OnPurchaseFailed with UserCancelled: nothing granted, nothing confirmed, buyingProcess
        // cleared.
        g.Run("CashShop.SetActive true", "CashStoreManager.purchasePackage 0", "wait 1");
        Assert.False(g.M.buyingProcess);
        Assert.False(g.P.inapp_package_purchased[0]);
        Assert.Empty(g.P.inappList);
        Assert.Empty(UnityEngine.Purchasing.UnityPurchasing.StubConfirmed);
        Assert.Equal(5, g.P.savedPlants.Count);
        g.GoldIs(gold);

        // With StubPays on, the purchase reaches ProcessPurchase with a new transaction id;
        // package 0 adds plants 18, 19 and 20.
        UnityEngine.Purchasing.UnityPurchasing.StubPays = true;
        g.Run("CashStoreManager.purchasePackage 0", "wait 1");
        Assert.True(g.P.inapp_package_purchased[0]);
        Assert.Equal(new[] { 18, 19, 20 }, g.P.savedPlants.Skip(5).Select(p => p.plant_id));
        gold = g.Gold;
        g.Run("CashStoreManager.purchaseGold 1", "wait 1");
        g.GoldIs(gold + 55000);
        Assert.Equal(new[] { "package_0", "gold_55000" }, g.P.inappList.Select(i => i.product_id));
        // Both products are confirmed in purchase order, the same order as inappList.
        Assert.Equal(new[] { "package_0", "gold_55000" }, UnityEngine.Purchasing.UnityPurchasing.StubConfirmed);
        Assert.False(g.M.buyingProcess);
    }

    [Fact]
    public void CashShopAdsPayAndCoolDownAndNoFillIsHandled()
    {
        Game g = Game.Playing();
        CashStoreManager cash = Game.Get<CashStoreManager>();
        int gold = g.Gold;
        // Ad 0 opens the reward popup; hideAdsComplete closes it before the next ad.
        g.Run("CashShop.SetActive true", "CashStoreManager.showAds 0", "wait 1");
        Assert.True(cash.ads_reward_popup_obj.activeSelf);
        g.Run("CashStoreManager.hideAdsComplete", "CashStoreManager.showAds 1", "wait 1", "CashStoreManager.hideAdsComplete");
        // Ads 0 and 1 together give 4000 gold, and the worm count reaches 2.
        g.GoldIs(gold + 4000);
        Assert.Equal(2, g.P.worm_cnt);
        g.Run("CashStoreManager.showAds 2", "wait 1", "CashStoreManager.hideAdsComplete");
        Assert.Equal(1, g.P.myFoodCnt.Sum());
        g.Run("CashStoreManager.showAds 3", "wait 1");
        // Ad 3 shows a hint from the language table picked by currentHintNum, and the timer of
        // item 0 on tab 2 appears.
        Assert.Equal(g.D.uILanguageData.hints[cash.currentHintNum], TextOf(cash.ads_reward_content_group_tr.GetChild(3).GetChild(1)));
        Assert.True(cash.tabGroupTrs[2].GetChild(0).GetChild(3).gameObject.activeSelf);
        // The cool-down ends about seven minutes after now; 10 seconds leave room for the waits.
        Assert.InRange((g.D.serverTime.Now.AddMinutes(7) - g.D.getAdsTimes()[0]).TotalSeconds, 0, 10);

        // A restart on the same folder must read the saved cool-down and show it as a running
        // timer.
        g = new Game(g.Dir);
        g.Run("MyLittleTManager.TapToStart", "wait 1", "CashShop.SetActive true", "CashStoreManager.showTab 2", "wait 1");
        Transform timer = Game.Get<CashStoreManager>().tabGroupTrs[2].GetChild(0).GetChild(3);
        Assert.True(timer.gameObject.activeSelf);
        Assert.Contains(" : ", TextOf(timer.GetChild(0)));
        // Moving the server time 8 minutes ahead passes the 7-minute cool-down, so the next frame
        // hides the timer.
        g.D.serverTime.Now = g.D.serverTime.Now.AddMinutes(8);
        g.Run("wait 1");
        Assert.False(timer.gameObject.activeSelf);

        // beforeStart runs after the Game constructor's resets and before the scene loads, so
        // StubNoFill survives until the ad request.
        g = new Game(beforeStart: () => GoogleMobileAds.Api.RewardBasedVideoAd.StubNoFill = true);
        g.Run("MyLittleTManager.TapToStart", "MyLittleTManager.GuestLogin", "wait 1", "SelectPreset.ConfirmPresetEvent", "wait 2");
        g.Run("CashShop.SetActive true", "CashStoreManager.showAds 0", "wait 1");
        Assert.Equal("현재 준비된 광고가 없습니다.", g.Notice);
        Assert.True(Game.Get<CashStoreManager>().ads_reward_popup_obj.activeSelf);
    }

    [Fact]
    public void WeedsGrowUpToTheCapAreCutAndSeedsDropFoodAndWorms()
    {
        Game g = Game.Playing();
        // A cycle 20 minutes ago lets one weed grow in the minute of waiting; 600 minutes ago is
        // long enough to reach WILD_CNT_MAX.
        g.P.last_cycle_time = g.Ago(20);
        g.Run("wait 61");
        Assert.Single(g.P.savedWeeds);
        g.P.last_cycle_time = g.Ago(600);
        g.Run("wait 60");
        Assert.Equal(MyLittleTManager.WILD_CNT_MAX, g.P.savedWeeds.Count);

        // Two strokes a second apart from the sickle's spot: the nearest weed, then the farthest.
        Weeds[] byDistance = UnityEngine.Object.FindObjectsOfType<Weeds>().OrderBy(w => Vector2.Distance(w.transform.position, new Vector2(-5f, -2f))).ToArray();
        // The strokes start at -5,-2, where the sickle sits, as in the guide's drag.
        g.Run("MyLittleTManager.SickleModeActive");
        foreach (Weeds weeds in new[] { byDistance.First(), byDistance.Last() })
        {
            SavedWeeds saved = g.P.savedWeeds.First(w => w.weeds_seq == weeds.mySeq);
            g.Run("drag -5 -2 " + weeds.transform.position.x + " " + weeds.transform.position.y, "wait 1");
            Assert.DoesNotContain(saved, g.P.savedWeeds);
        }
        g.Run("wait 1");

        // Tapping one seed removes that seed and one saved weed; Game.Tap waits for bubbles over
        // it to pass first.
        int seeds = UnityEngine.Object.FindObjectsOfType<WeedsSeed>().Length, held = g.P.savedWeeds.Count;
        int before = g.P.myFoodCnt.Sum() + g.P.worm_cnt;
        g.Tap(Game.Get<WeedsSeed>().transform);
        g.Run("wait 2");
        Assert.Equal(seeds - 1, UnityEngine.Object.FindObjectsOfType<WeedsSeed>().Length);
        Assert.Equal(held - 1, g.P.savedWeeds.Count);
        g.Run("wait 5");
        foreach (MonoBehaviour drop in UnityEngine.Object.FindObjectsOfType<FoodProp>().Cast<MonoBehaviour>().Concat(UnityEngine.Object.FindObjectsOfType<WormProp>()))
        {
            g.Tap(drop.transform);
            g.Run("wait 0.5");
        }
        // The drops of the cut weeds and the seed add three items, counted across food and worms.
        Assert.Equal(before + 3, g.P.myFoodCnt.Sum() + g.P.worm_cnt);
    }

    [Fact]
    public void AnimalsVisitTalkAndEat()
    {
        Game g = Game.Playing();
        // animalGroupTr child i is myAnimals[i + 1]: child 0 the cat as animal 1, child 1 the
        // rabbit as animal 2, child 11 as animal 12.
        Transform rabbit = g.M.animalGroupTr.GetChild(1);
        g.Plant(1).grow_level = 12;
        g.Plant(4).grow_level = 12;
        // Leaving edit mode makes the game check visits again, so the rabbit comes at once for
        // plants 1 and 4 at level 12.
        g.Run("MyLittleTManager.EditModeOn", "MyLittleTManager.EditModeOff");
        Assert.True(rabbit.gameObject.activeSelf);
        Assert.Equal("Rabbit", TextOf(g.M.newAnimalPanel.transform.GetChild(1)));
        Assert.Equal(1, g.P.myAnimals[2].visit_cnt);
        // A minute later the duck, animal 5, comes as well.
        g.Run("NewAnimalPanel.SetActive false", "wait 60");
        Assert.Equal("Duck", TextOf(g.M.newAnimalPanel.transform.GetChild(1)));
        Assert.Equal(1, g.P.myAnimals[5].visit_cnt);

        g.Run("NewAnimalPanel.SetActive false");
        g.Tap(rabbit);
        Assert.Equal(2, g.M.selectedAnimal);
        Assert.True(g.M.animalEventUIObj.activeSelf);
        EventManager ev = g.M._eventM;
        g.Run("EventManager.showTalkPanel");
        string[] talks = g.D.talkInformData.talkInforms[ev.currentTalkNum].talks;
        Assert.Equal(talks[0], ev.talkText.text);
        g.Run("EventManager.talkNext");
        Assert.Equal(talks[1], ev.talkText.text);

        // One each of foods 0, 2 and 3: the first pick pleases the rabbit, the next one takes the
        // heart back, and the third shows no feeling; all three are used.
        g.P.myFoodCnt[2] = 1;
        g.P.myFoodCnt[0] = 1;
        g.P.myFoodCnt[3] = 1;
        g.Run("EventManager.showFoodPanel", "EventManager.selectFood @EventManager.foodListGroupTr/1/0", "EventManager.feedYes");
        Assert.Equal(1, g.P.myAnimals[2].heart_cnt);
        Assert.True(ev.goodEmotion.activeSelf);
        g.Run("EventManager.showFoodPanel", "EventManager.selectFood @EventManager.foodListGroupTr/0/0", "EventManager.feedYes");
        Assert.Equal(0, g.P.myAnimals[2].heart_cnt);
        Assert.True(ev.badEmotion.activeSelf);
        g.Run("EventManager.showFoodPanel", "EventManager.selectFood @EventManager.foodListGroupTr/0/0", "EventManager.feedYes");
        Assert.True(ev.nothingEmotion.activeSelf);
        Assert.Equal(0, g.P.myFoodCnt.Sum());
        Assert.False(g.M._panZoom.fixCamFlag);

        // At 12 hearts with every present given, feeding keeps 12 hearts, pays at least 3000 gold
        // and sets catState and visonState in 1 to 3.
        g.P.myAnimals[2].heart_cnt = 12;
        g.P.myAnimals[2].present = new[] { true, true, true };
        g.P.myFoodCnt[7] = 1;
        int gold = g.Gold;
        g.Run("EventManager.showFoodPanel", "EventManager.selectFood @EventManager.foodListGroupTr/0/0", "EventManager.feedYes", "wait 4");
        Assert.Equal(12, g.P.myAnimals[2].heart_cnt);
        Assert.True(g.Gold >= gold + 3000);
        Assert.InRange(g.M._plantM.catState, 1, 3);
        Assert.InRange(g.M._plantM.visonState, 1, 3);
    }

    [Fact]
    public void HeartsOpenPresentsTheStatueTheEndingAndPastEvents()
    {
        Game g = Game.Playing();
        Transform cat = g.M.animalGroupTr.GetChild(0);
        // The cat's last child is the heart icon shown while a present is waiting.
        Transform heart = cat.GetChild(cat.childCount - 1);
        g.P.myAnimals[1].heart_cnt = 12;
        g.P.myAnimals[1].present = new[] { true, true, false };
        g.Run("MyLittleTManager.EditModeOn", "MyLittleTManager.EditModeOff");
        Assert.True(heart.gameObject.activeSelf);
        g.Tap(cat.GetChild(0));
        g.Run("wait 2");
        EventManager ev = g.M._eventM;
        Assert.True(ev.eventDialogPanel.activeSelf);
        Assert.True(g.P.myAnimals[1].present[2]);
        // The third present is the statue, put in the inventory with placed_frame -1.
        Assert.Contains(g.P.savedPlants, p => p.plant_id == MyLittleTManager.STATUE_START_INDEX && p.placed_frame == -1);
        // Carriage returns are removed so the indented JSON array matches on any newline style.
        Assert.Contains("\"present\": [\n            true,\n            true,\n            true", g.Cloud.Replace("\r", ""));
        g.Run("wait 4");
        Assert.Equal("Cat: You made this garden a real home.\nThank you.", ev.eventDialogText.text);
        g.Run("EventManager.DisplayNextSentence", "wait 4", "EventManager.DisplayNextSentence");
        Assert.False(ev.eventDialogPanel.activeSelf);
        Assert.True(ev.getStatuePanel.activeSelf);
        // The statue sends progress "statue_1" to Social.
        Assert.Equal("statue_1", Social.ProgressReports.Last().Key);
        Assert.False(heart.gameObject.activeSelf);

        // With presents done for animals 1 to 11, the next tap starts the ending, which gives deco
        // 6; the loop reads the dialog until it closes.
        for (int a = 1; a <= 11; a++)
            g.P.myAnimals[a].present = new[] { true, true, true };
        g.Run("MyLittleTManager.EditModeOn", "MyLittleTManager.EditModeOff");
        g.Tap(cat.GetChild(0));
        g.Run("wait 2");
        Assert.True(g.P.endingFlag);
        Assert.Contains(g.P.savedDecos, d => d.deco_id == 6);
        while (ev.eventDialogPanel.activeSelf)
            g.Run("wait 5", "EventManager.DisplayNextSentence");
        Assert.True(ev.getEndingDecoPanel.activeSelf);

        // Past event 21 lists two entries; hiding the popup removes them.
        g.Run("EventManager.showPastEventPopup 21");
        Assert.Equal("Carrot Pin", ev.pastEventSubject.text);
        Assert.Equal(2, ev.pastEventGroupTr.childCount);
        g.Run("EventManager.hidePastEventPopup", "wait 1");
        Assert.Equal(0, ev.pastEventGroupTr.childCount);

        // Animal 12 at 4 hearts is expected to give its first present.
        g.P.myAnimals[12].heart_cnt = 4;
        g.Run("MyLittleTManager.EditModeOn", "MyLittleTManager.EditModeOff");
        g.Tap(g.M.animalGroupTr.GetChild(11).GetChild(0));
        g.Run("wait 2");
        Assert.True(g.P.myAnimals[12].present[0]);
        Assert.True(ev.eventDialogPanel.activeSelf);
    }

    [Fact]
    public void FishingNoBaitWinTimeOutFailAndWormsByAd()
    {
        Game g = Game.Playing();
        FishingManager f = g.M._fishingM;
        // No worms yet after the guide, so fishing stops with the notice.
        g.Run("FishingManager.showFishingPlayBtn", "FishingManager.fishingStart");
        Assert.Equal("You have no worms for bait.", g.Notice);

        // Reward ad 6 gives three worms and sets chunbongFlag; three rounds follow, and each takes
        // one.
        g.Run("Admob1N1Manager.ShowRewardAd 6", "wait 1");
        Assert.Equal(3, g.P.worm_cnt);
        Assert.True(g.P.chunbongFlag);

        g.Run("FishingManager.showFishingPlayBtn", "FishingManager.fishingStart", "wait 5");
        // After five seconds a fish bites (state 3); taps while reeling (state 4) end in a win
        // (state 7) paying max_fishing_gold.
        Assert.Equal(3, f.fishingState);
        g.Run("FishingManager.OnPointerDown null");
        while (f.fishingState == 4)
            g.Run("FishingManager.OnPointerDown null");
        int gold = g.Gold;
        g.Run("wait 6");
        Assert.Equal(7, f.fishingState);
        Assert.InRange(g.Gold, gold + f.max_fishing_gold, gold + f.max_fishing_gold + 100);
        g.Run("FishingManager.OnPointerDown null");
        Assert.False(f.fishingPanel.activeSelf);

        g.Run("FishingManager.showFishingPlayBtn", "FishingManager.fishingStart", "wait 5", "FishingManager.OnPointerDown null");
        // A weaker gauge with a tap every 0.05 s lets the round end with only part of the gold.
        f.guage_up_power = 0.045f;
        while (f.fishingState == 4)
            g.Run("FishingManager.OnPointerDown null", "wait 0.05");
        Assert.InRange(f.earning_gold, 100, f.max_fishing_gold - 1);
        g.Run("wait 5");
        // Retrying and waiting 11 seconds with no tap loses the fish: no gold, the failure text,
        // and all three worms used.
        g.Run("FishingManager.RetryFishing", "wait 11");
        Assert.Equal(0, f.earning_gold);
        Assert.Equal("Better luck next time.", TextOf(f.resultPanel.transform.GetChild(1).GetChild(0)));
        Assert.Equal(0, g.P.worm_cnt);
    }

    [Fact]
    public void AchievementsCountLightTheButtonPayAndQueueTheNext()
    {
        Game g = Game.Playing();
        // Achievement 0 is completed and paid first; the achievement at index 4 then has target 5.
        g.P.myAchieves[0].current_amount = 1;
        g.Run("MyLittleTManager.showAchievePanel", "MyLittleTManager.getReward 0");
        int count = g.P.myAchieves.Count;
        Assert.Equal(5, g.P.myAchieves[4].target_achieve);
        g.P.gold = 100000;
        g.Run("StoreManager.purchasePlant 0", "StoreManager.purchasePlant 0");
        Assert.False(g.M.achieveBtn.transform.GetChild(1).gameObject.activeSelf);
        // The third purchase reaches target 5, which lights the button's badge and the reward
        // button of entry 4.
        g.Run("StoreManager.purchasePlant 0");
        Assert.True(g.M.achieveBtn.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(g.M.achieveGroupTr.GetChild(4).GetChild(3).gameObject.activeSelf);
        int gold = g.Gold;
        g.Run("MyLittleTManager.getReward 4");
        g.GoldIs(gold + 800);
        // The 800-gold reward keeps the list length, so a new achievement is added as the paid one
        // goes, and none before the last has target 5.
        Assert.Equal(count, g.P.myAchieves.Count);
        Assert.Equal(2, g.P.achieve_complete_cnt);
        Assert.DoesNotContain(g.P.myAchieves.Take(count - 1), a => a.target_achieve == 5);
        Assert.False(g.M.achieveBtn.transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void MusicPlaysPausesSkipsListsMovesOnAndPausesForAds()
    {
        Game g = Game.Playing();
        MusicManager music = Game.Get<MusicManager>();
        Assert.True(music.BGMAudio.isPlaying);
        g.Run("MusicManager.PauseBtnEvent");
        Assert.False(music.BGMAudio.isPlaying);
        // Next, next, previous from track 0 ends on track 1.
        g.Run("MusicManager.PlayBtnEvent", "MusicManager.nextBtnEvent", "MusicManager.nextBtnEvent", "MusicManager.prevBtnEvent");
        Assert.Equal(1, music.currentMusic);
        Assert.Equal("Leo Stone - Sunny Path", music.musicPlayBarTitleText.text);
        g.Run("MusicManager.MusicListBtn 4");
        Assert.Equal(music.BGMClips[4], music.BGMAudio.clip);
        // Track 4 is played to its end plus one second; play then goes on with track 0, and the
        // list mark moves with it.
        g.Run("wait " + (music.BGMClips[4].length + 1));
        Assert.Equal(0, music.currentMusic);
        Assert.True(music.BGMAudio.isPlaying);
        Assert.True(music.musicListGroupTr.GetChild(0).GetChild(1).gameObject.activeSelf);
        Assert.False(music.musicListGroupTr.GetChild(4).GetChild(1).gameObject.activeSelf);

        // Called directly rather than through Run, so the pause can be checked before the frame in
        // which the ad answers and music resumes.
        Game.Get<Admob1N1Manager>().ShowRewardAd(6);
        Assert.False(music.BGMAudio.isPlaying);
        g.Run("wait 1");
        Assert.True(music.BGMAudio.isPlaying);
        // PlayCount of the Buy sound source shows the purchase sound played once.
        int plays = g.M.soundSources[(int)SoundTarget.Buy].PlayCount;
        g.Run("StoreManager.purchasePlant 0");
        Assert.Equal(plays + 1, g.M.soundSources[(int)SoundTarget.Buy].PlayCount);
    }

    [Fact]
    public void AttendanceOnceADayAndTwiceWithTheAd()
    {
        Game g = Game.Playing();
        int gold = g.Gold;
        // The second call of the day pays nothing and shows the notice; the first gives 500 gold
        // and one worm.
        g.Run("MyLittleTManager.GetAttendance", "MyLittleTManager.GetAttendance");
        g.GoldIs(gold + 500);
        Assert.Equal(1, g.P.worm_cnt);
        Assert.Equal("You already got today's reward.", g.Notice);

        // Setting the last stamp to yesterday makes ad 5 pay a doubled attendance: 1400 gold and
        // two worms, daily_index 2.
        g.P.last_stamp_date = g.D.serverTime.Now.AddDays(-1).ToShortDateString();
        g.Run("Admob1N1Manager.ShowRewardAd 5", "wait 1");
        g.GoldIs(gold + 500 + 1400);
        Assert.Equal(3, g.P.worm_cnt);
        Assert.Equal(2, g.P.daily_index);
    }

    [Fact]
    public void ScreenshotIsSharedThroughFacebook()
    {
        Game g = Game.Playing();
        g.Run("MyLittleTManager.showCapturePanel");
        Assert.True(g.M.capturePanel.activeSelf);
        g.Run("MyLittleTManager.shareCapture", "wait 1");
        Assert.False(g.M.capturePanel.activeSelf);
        // Sharing posts once to the Facebook photos endpoint and closes the capture panel.
        Assert.Contains("me/photos", Facebook.Unity.FB.StubPosted.Single());

        Facebook.Unity.FB.StubOutcome = "cancel";
        g.Run("MyLittleTManager.showCapturePanel", "MyLittleTManager.shareCapture", "wait 1");
        // A cancelled share posts nothing more.
        Assert.Single(Facebook.Unity.FB.StubPosted);
    }

    [Fact]
    public void OfflineLoadingReturnsToTapToStartAndPauseSavesResumeResyncs()
    {
        Game g = Game.Playing();
        // Ad 0 starts its 7-minute cool-down before the pause.
        g.Run("CashStoreManager.showAds 0", "wait 1");
        g.P.gold = 12345;
        g.Run("pause");
        Assert.Contains("\"gold\": 12345", g.Cloud);
        Assert.True(g.D.serverTime.bPaused);
        g.Run("wait 60", "resume", "wait 1");
        Assert.False(g.D.serverTime.bPaused);
        // Paused time counts toward the cool-down: 420 seconds minus about 60 paused leaves 350 to
        // 360.
        Assert.InRange((g.D.getAdsTimes()[0] - g.D.serverTime.Now).TotalSeconds, 350, 360);

        // The same save, but with the time service offline from the start: TapToStart shows the
        // network notice and returns to game state 0.
        Game off = new Game(g.Dir, beforeStart: () => Assets.UTime.UTime.Offline = true);
        off.Run("wait 1", "MyLittleTManager.TapToStart", "wait 1");
        Assert.Equal("네트워크가 불안정 합니다. 잠시후 다시 시도해주세요.", off.Notice);
        Assert.True(off.M.taptoStartObj.activeSelf);
        Assert.Equal(0, off.M.currentGameState);
    }

    [Fact]
    public void ResetDataWipesTheSaveAndQuitsAndRestoreAnswers()
    {
        Game g = Game.Playing();
        StringWriter log = new StringWriter();
        // The log is captured to read the restore answer and put back in finally so that later
        // tests log to the console.
        Engine.LogWriter = log;
        try
        {
            g.Run("Purchaser.RestorePurchases");
            Assert.Contains("RestorePurchases FAIL. Not supported on this platform", log.ToString());
        }
        finally
        {
            Engine.LogWriter = Console.Out;
        }
        string uid = g.P.user_id;
        // DataInit is expected to remove the user from the cloud, drop the login from
        // playerprefs.json, sign out and ask to quit.
        g.Run("DataManager.DataInit", "wait 1");
        Assert.True(Engine.QuitRequested);
        Assert.DoesNotContain(uid, g.Cloud);
        Assert.DoesNotContain("Login", File.ReadAllText(Path.Combine(g.Dir, "playerprefs.json")));
        Assert.Null(Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser);
    }
}
