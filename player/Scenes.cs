// The scene set-up that the Unity editor would hold: the objects of PrepareScene and PlayScene with
// their components, the prefabs, the lengths of the inspector arrays and the inspector values the
// game needs. Art and audio are blank placeholders; no scene file is written.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GardenPlayer
{
    public static class Scenes
    {
        /// <summary>
        /// Ui parents every panel to an object of this name, and Commands.Screen and Path match by
        /// the name, so any other object named "UI" would be treated the same way.
        /// </summary>
        public const string UiRoot = "UI";
        /// <summary>
        /// framePlaces gets this many frames, matching the thirteen entries of storeM.framePrices.
        /// </summary>
        public const int FrameCount = 13;
        /// <summary>
        /// Set at the start of BuildPlay; Ui parents to it, so Ui must not be called before
        /// BuildPlay has run.
        /// </summary>
        static Transform ui;

        public static void Register()
        {
            // Scenes are registered as builders and made when loaded. PrepareScene holds only one
            // object with a PrepareManager.
            Engine.RegisterScene("PrepareScene", () => Obj("PrepareManager").AddComponent<PrepareManager>());
            Engine.RegisterScene("PlayScene", BuildPlay);
        }

        /// <summary>
        /// SetParent with worldPositionStays false keeps the new object's local position at zero
        /// under its parent. SetActive comes after parenting, so an active child of a hidden parent
        /// is still not active in the hierarchy.
        /// </summary>
        static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Unlike Obj, a panel made here starts hidden unless active is passed.
        /// </summary>
        static GameObject Ui(string name, bool active = false)
        {
            return Obj(name, ui, active);
        }

        static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A child for each name, the first one active and the others hidden when oneActive.
        /// </summary>
        static Transform Kids(Transform parent, int count, bool oneActive = false)
        {
            for (int i = 0; i < count; i++)
                Obj(i.ToString(), parent, !oneActive || i == 0);
            return parent;
        }

        /// <summary>A Text on a new child of the object that it labels.</summary>
        static Text Label(Transform on, string name = "Label")
        {
            return Add<Text>(Obj(name, on));
        }

        /// <summary>Each object hides itself that many seconds after it is shown.</summary>
        static void HideAfter(float seconds, params GameObject[] objs)
        {
            foreach (GameObject go in objs)
            {
                // The timer is added to the object it hides.
                HideTimer h = Add<HideTimer>(go);
                h.t_time = seconds;
                // The field is named as a string, so renaming myImage in HideTimer means changing
                // this text too.
                Engine.LeaveNull(h, "myImage");
            }
        }

        static Sprite[] Sprites(int n)
        {
            // Each slot gets its own blank Sprite, so no element of the array is null.
            Sprite[] s = new Sprite[n];
            for (int i = 0; i < n; i++)
                s[i] = new Sprite();
            return s;
        }

        static PlantSpriteClass Colors(int n)
        {
            return new PlantSpriteClass { plantColors = Sprites(n) };
        }

        static GameObject Collider(GameObject go, float w, float h)
        {
            go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
            return go;
        }

        static SavedPlant Preset(int id, int size, float x, float y)
        {
            // The entry is then placed on frame 0 at (x, y).
            SavedPlant p = new SavedPlant(0, id, 0, size, "");
            p.placed_frame = 0;
            p.placed_x = x;
            p.placed_y = y;
            return p;
        }

        static void BuildPlay()
        {
            // This has to come first, since every Ui call below parents to this root.
            ui = Obj(UiRoot).transform;

            // ---------------------------------------------------------- camera and managers
            PanZoom panZoom = Add<PanZoom>(Obj("PanZoom"));
            // The camera is a child of PanZoom at local z -100, so moving PanZoom moves the view.
            // The size 11.63 is set on both the camera and CameraZoom.orthoSize so the two agree
            // at start.
            GameObject camObj = Obj("Main Camera", panZoom.transform);
            camObj.tag = "MainCamera";
            camObj.transform.localPosition = new Vector3(0, 0, -100);
            Camera cam = Add<Camera>(camObj);
            cam.orthographic = true;
            cam.orthographicSize = 11.63f;
            panZoom.mainCamera = cam;
            CameraZoom cameraZoom = Add<CameraZoom>(Obj("CameraZoom"));
            cameraZoom.myCam = cam;
            cameraZoom.orthoSize = 11.63f;

            MyLittleTManager m = Add<MyLittleTManager>(Obj("MyLittleTManager"));
            DataManager dM = Add<DataManager>(Obj("DataManager"));
            dM.loginState = 4;
            Add<ServerTime>(Obj("ServerTime"));
            Add<RealtimeDatabase>(Obj("RealtimeDatabase"));
            Add<Firebase1N1Manager>(Obj("Firebase1N1Manager"));
            LanguageMaster lang = Add<LanguageMaster>(Obj("LanguageMaster"));
            PlantManager plantM = Add<PlantManager>(Obj("PlantManager"));
            Purchaser purchaser = Add<Purchaser>(Obj("Purchaser"));
            Admob1N1Manager admob = Add<Admob1N1Manager>(Obj("Admob1N1Manager"));
            admob.adUnitId_Reward_Android = "reward-android";
            admob.adUnitId_Reward_iOS = "reward-ios";

            // ---------------------------------------------------------- frames
            m.framePlaces = new GameObject[FrameCount];
            // Frame i sits at x = 40·i, so frame 12 is at 480, all at z 50 and hidden. Each
            // frame's children are Art (0), Plants (1), Decos (2) and OutArea (3), and its
            // collider is 12 by 30.
            for (int i = 0; i < FrameCount; i++)
            {
                GameObject frame = Collider(Obj("Frame " + i, null, false), 12f, 30f);
                frame.transform.position = new Vector3(i * 40f, 0f, 50f);
                Add<SpriteRenderer>(Obj("Art", frame.transform));
                Obj("Plants", frame.transform);
                Obj("Decos", frame.transform);
                Transform outArea = Obj("OutArea", frame.transform).transform;
                // Each vector gives local x, y, then collider width and height. The four strips
                // ring the box x -6..6, y -11..5, which contains the weeds area (-5,-10) to (5,3)
                // set below.
                Vector4[] strips = { new Vector4(-7f, -4f, 2f, 30f), new Vector4(7f, -4f, 2f, 30f), new Vector4(0f, -12f, 16f, 2f), new Vector4(0f, 6f, 16f, 2f) };
                foreach (Vector4 s in strips)
                {
                    GameObject strip = Collider(Obj("FrameOutArea", outArea), s.z, s.w);
                    strip.tag = "FrameOutArea";
                    strip.transform.localPosition = new Vector3(s.x, s.y, 0f);
                }
                m.framePlaces[i] = frame;
            }
            m.frameSprites = Sprites(4);
            // The camera is bounded by frame 0's collider only.
            panZoom.cameraBounds = m.framePlaces[0].GetComponent<BoxCollider2D>();
            m.weedsAreaMin = new Vector2(-5f, -10f);
            m.weedsAreaMax = new Vector2(5f, 3f);

            // ---------------------------------------------------------- animals (1..11, then the vison 12)
            Transform animals = Obj("Animals").transform;
            // Twelve hidden animals: number 12 stands at x 3, the others at x -3, all at y -6, z
            // -2. Children are Body (0, with Head), State1 (1, with three children), then hidden
            // State2, State3 and Heart.
            for (int a = 1; a <= 12; a++)
            {
                GameObject animal = Obj("Animal " + a, animals, false);
                animal.transform.position = new Vector3(a == 12 ? 3f : -3f, -6f, -2f);
                GameObject body = Collider(Obj("Body", animal.transform), 2f, 2f);
                Obj("Head", body.transform);
                Kids(Obj("State1", animal.transform).transform, 3);
                Obj("State2", animal.transform, false);
                Obj("State3", animal.transform, false);
                Obj("Heart", animal.transform, false);
            }
            m.animalGroupTr = animals;
            plantM.animalGroupTr = animals;
            m.animalThumbs = Sprites(13);
            m.animalThumbs2 = Sprites(13);
            m.foodSprites = Sprites(10);
            m.heartSprites = Sprites(3);
            // Element i holds "statue_" with i + 1, so index 0 is "statue_1" and index 11 is
            // "statue_12".
            m.statueAchievementIds = new string[12];
            for (int i = 0; i < 12; i++)
                m.statueAchievementIds[i] = "statue_" + (i + 1);
            // One slot for each SoundTarget value; every slot stays null.
            m.soundSources = new AudioSource[Enum.GetValues(typeof(SoundTarget)).Length];
            // Index-matched arrays of seven entries: entry 6, for example, pairs 3000 gold with 5
            // worms.
            m.attendanceGolds = new[] { 500, 700, 1000, 1200, 1500, 2000, 3000 };
            m.attendanceWorms = new[] { 1, 1, 2, 2, 3, 3, 5 };

            // ---------------------------------------------------------- prefabs
            GameObject bubble = Collider(Engine.Prefab("Bubble"), 1f, 1f);
            Bubble b = Add<Bubble>(bubble);
            b.myAnim = Add<Animator>(bubble);
            // Element 0 is the mesh plant and element 1 the sprite plant; both share the one
            // bubble prefab.
            plantM.plantObjPrefabs = new[] { PlantPrefab(false, bubble), PlantPrefab(true, bubble) };

            GameObject food = Collider(Engine.Prefab("Food"), 1f, 1f);
            FoodProp fp = Add<FoodProp>(food);
            fp.myAnim = Add<Animator>(food);
            // These bounds equal weedsAreaMin and weedsAreaMax, and the worm reuses them below.
            fp.minPos = new Vector2(-5f, -10f);
            fp.maxPos = new Vector2(5f, 3f);
            m.foodPrefab = food;

            GameObject worm = Collider(Engine.Prefab("Worm"), 1f, 1f);
            WormProp wp = Add<WormProp>(worm);
            wp.myAnim = Add<Animator>(worm);
            Obj("Look", worm.transform);
            wp.minPos = fp.minPos;
            wp.maxPos = fp.maxPos;
            m.wormPrefab = worm;

            GameObject weeds = Collider(Engine.Prefab("Weeds"), 1f, 1f);
            Weeds w = Add<Weeds>(weeds);
            w.myAnim = Add<Animator>(weeds);
            // Each weed prefab leads its own group and is scaled to half size.
            w.myGroupLeader = weeds;
            weeds.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            m.weedsPrefab = weeds;

            GameObject seed = Collider(Engine.Prefab("WeedsSeed"), 1f, 1f);
            WeedsSeed ws = Add<WeedsSeed>(seed);
            ws.myAnim = Add<Animator>(seed);
            ws.minPos = new Vector3(-5f, -10f, -20f);
            ws.maxPos = new Vector3(5f, 3f, -20f);
            m.weedsSeedPrefab = seed;

            GameObject rain = Engine.Prefab("RainCloud");
            Add<RainCloud>(rain);
            Obj("Cloud", rain.transform);
            Add<ParticleSystem>(Obj("Rain", rain.transform));
            m.rainCloudPrefab = rain;

            plantM.butterFlyPrefabs = new[] { DecoPrefab("Butterfly 0"), DecoPrefab("Butterfly 1"), DecoPrefab("Butterfly 2") };
            plantM.hummingBirdPrefabs = new[] { DecoPrefab("Bird 0"), DecoPrefab("Bird 1"), DecoPrefab("Bird 2") };
            // Eleven slots, of which only 2 through 10 are filled; slots 0 and 1 stay null.
            plantM.decoObjPrefabs = new GameObject[11];
            for (int i = 2; i < 11; i++)
                plantM.decoObjPrefabs[i] = DecoPrefab("Deco " + i);

            // ---------------------------------------------------------- plant and deco art
            plantM.plantAllSprites = new PlantAllSprite[29];
            for (int i = 0; i < 29; i++)
                plantM.plantAllSprites[i] = new PlantAllSprite { plantSizes = new[] { Colors(3), Colors(3) } };
            plantM.decoAllSprites = new PlantSpriteClass[11];
            for (int i = 0; i < 11; i++)
                plantM.decoAllSprites[i] = Colors(3);
            plantM.presentAllSprites = new PlantSpriteClass[13];
            for (int i = 0; i < 13; i++)
                plantM.presentAllSprites[i] = Colors(3);
            plantM.statueSprites = Sprites(12);
            plantM.plantSpecialSprites = Sprites(9);
            plantM.littledryColor = new Color(0.9f, 0.9f, 0.7f, 1f);
            plantM.dryColor = new Color(0.8f, 0.7f, 0.5f, 1f);

            // ---------------------------------------------------------- preset gardens
            dM.presetPlants = new PresetPlants[3];
            // All three presets share the five spots by position. Preset p's plant i takes id
            // presetIds[p][i], size presetSizes[p][i] and spot i; preset 2's plant 1 is id 10,
            // size 2, at (0, -8).
            float[][] spots = { new[] { -3f, -8f }, new[] { 0f, -8f }, new[] { 3f, -8f }, new[] { -2f, -5f }, new[] { 2f, -5f } };
            int[][] presetIds = { new[] { 0, 1, 2, 3, 4 }, new[] { 5, 6, 7, 8, 9 }, new[] { 0, 10, 11, 12, 13 } };
            int[][] presetSizes = { new[] { 0, 0, 1, 2, 0 }, new[] { 1, 0, 2, 1, 1 }, new[] { 0, 2, 1, 2, 2 } };
            for (int p = 0; p < 3; p++)
            {
                dM.presetPlants[p] = new PresetPlants { plants = new SavedPlant[5] };
                for (int i = 0; i < 5; i++)
                    dM.presetPlants[p].plants[i] = Preset(presetIds[p][i], presetSizes[p][i], spots[i][0], spots[i][1]);
            }

            // ---------------------------------------------------------- the sickle and the guide
            GameObject sickle = Collider(Obj("Sickle", null, false), 1f, 1f);
            sickle.tag = "Sickle";
            Sickle sk = Add<Sickle>(sickle);
            sk.myAnim = Add<Animator>(sickle);
            // At world z -21, where the sickle holds itself while dragged (frames sit at z 50).
            sk.spawnLocalPoint = new Vector3(-5f, -2f, -71f);
            Add<SpriteRenderer>(sickle);
            // Sickle and SickleTrigger sit on the same object, which SickleTrigger's GetComponent
            // calls need.
            Add<SickleTrigger>(sickle);
            m.sickle = sickle;

            GuideManager guide = Add<GuideManager>(Ui("Guide"));
            guide.guideBtns = new GameObject[10];
            // Slot 0 is the welcome text, and slots 1 to 10 are the labels of GuideBtn 0 to 9, one
            // place further on.
            lang.guide_panel_texts = new Text[11];
            for (int i = 0; i < 10; i++)
            {
                guide.guideBtns[i] = Obj("GuideBtn " + i, guide.transform, false);
                lang.guide_panel_texts[i + 1] = Label(guide.guideBtns[i].transform);
            }
            guide.welcomeNewUser = Obj("Welcome", guide.transform, false);
            lang.guide_panel_texts[0] = Label(guide.welcomeNewUser.transform, "Text");
            Transform guideWeeds = Obj("GuideWeeds", null, false).transform;
            // Nine guide weeds at x -4 through 4, one unit apart, at y -2, z -10, half size, each
            // leading its own group, under the hidden GuideWeeds root.
            for (int i = 0; i < 9; i++)
            {
                GameObject gw = Collider(Obj("GuideWeed " + i, guideWeeds), 1f, 1f);
                gw.transform.position = new Vector3(-4f + i, -2f, -10f);
                gw.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                Weeds gWeeds = Add<Weeds>(gw);
                gWeeds.myGroupLeader = gw;
                gWeeds.myAnim = Add<Animator>(gw);
            }
            guide.guideWeedsP = guideWeeds;
            GameObject guideFood = Collider(Obj("GuideFood", null, false), 1f, 1f);
            guideFood.transform.position = new Vector3(2f, 3f, -36f);
            guide.guideFood = Add<FoodProp>(guideFood);
            guide.guideFood.myAnim = Add<Animator>(guideFood);

            SelectPreset preset = Add<SelectPreset>(Ui("SelectPreset"));
            preset.presetSprites = Sprites(3);
            preset.presetBtnTexts = new string[3];
            preset.presetSelectTexts = new string[3];
            preset.leftBtn = Obj("Left", preset.transform);
            preset.rightBtn = Obj("Right", preset.transform);
            preset.selectBtn = Obj("Select", preset.transform);
            // The select button gets two Texts: this "Label" and the "Caption" below. Only the
            // caption is listed in select_preset_panel_texts.
            Label(preset.selectBtn.transform);
            preset.cancelBtn = Obj("Cancel", preset.transform, false);
            preset.confirmBtn = Obj("Confirm", preset.transform, false);
            preset.selectText = Add<Text>(Obj("SelectText", preset.transform));
            // The order is the select text, the select caption, the cancel label, then the confirm
            // label.
            lang.select_preset_panel_texts = new[] { preset.selectText, Label(preset.selectBtn.transform, "Caption"), Label(preset.cancelBtn.transform), Label(preset.confirmBtn.transform) };
            preset.flash_slowObj = Obj("Flash", preset.transform, false);

            // ---------------------------------------------------------- main UI
            m.taptoStartObj = Ui("TapToStart");
            m.loginPanel = Ui("LoginPanel");
            m.loginingPanel = Ui("LoggingIn");
            lang.login_panel_texts = new Text[6];
            // Slots 0 to 3 are Texts directly on the login panel; 4 is the logging-in label and 5
            // the tap-to-start label.
            for (int i = 0; i < 4; i++)
                lang.login_panel_texts[i] = Add<Text>(Obj("Text " + i, m.loginPanel.transform));
            lang.login_panel_texts[4] = Label(m.loginingPanel.transform);
            lang.login_panel_texts[5] = Label(m.taptoStartObj.transform);
            m.freezeGamePanel = Ui("FreezeGame");
            // Only the parts made with Ui(..., true) start visible: TopLeftBtns, TopLeft,
            // TopRight, AchieveBtn, MusicBar and ZoomBtn.
            m.TopLeftBtns = Ui("TopLeftBtns", true);
            Kids(m.TopLeftBtns.transform, 2);
            m.TopLeftObj = Ui("TopLeft", true);
            m.goldText = Add<Text>(Obj("Gold", m.TopLeftObj.transform));
            m.wormText = Add<Text>(Obj("Worms", m.TopLeftObj.transform));
            m.TopRightObj = Ui("TopRight", true);
            m.prevFrameBtn = Obj("PrevFrame", m.TopRightObj.transform, false);
            m.nextFrameBtn = Obj("NextFrame", m.TopRightObj.transform, false);
            m.frameAdsBtn = Obj("FrameAds", m.TopRightObj.transform, false);
            m.achieveBtn = Ui("AchieveBtn", true);
            Obj("Idle", m.achieveBtn.transform);
            Obj("RewardReady", m.achieveBtn.transform, false);
            m.achievePanel = Ui("AchievePanel");
            m.achieveGroupTr = m.achievePanel.transform;
            // Each of the five rows has Text (0), Progress (1), Reward (2) and GetReward (3),
            // which holds a Button object.
            for (int i = 0; i < 5; i++)
            {
                Transform row = Obj("Row " + i, m.achieveGroupTr).transform;
                Add<Text>(Obj("Text", row));
                Add<Text>(Obj("Progress", row));
                Add<Text>(Obj("Reward", row));
                Obj("Button", Obj("GetReward", row).transform);
            }
            m.animalEventUIObj = Ui("AnimalMenu");
            m.newAnimalPanel = Ui("NewAnimalPanel");
            Add<Image>(Obj("Thumb", m.newAnimalPanel.transform));
            Add<Text>(Obj("Name", m.newAnimalPanel.transform));
            Add<Text>(Obj("Hello", m.newAnimalPanel.transform));
            m.buyingProcessPanel = Ui("BuyingProcess");
            m.capturePanel = Ui("CapturePanel");
            m.attendancePanel = Ui("AttendancePanel");
            m.wateringBtn = Ui("WaterAllBtn");
            m.noticeObj = Ui("Notice");
            FadeOutCanvasGroupMe fade = Add<FadeOutCanvasGroupMe>(m.noticeObj);
            // The notice fades over two seconds, with onlyDeactive set.
            fade.onlyDeactive = true;
            fade.targetTime = 2f;
            m.noticeText = Add<Text>(Obj("Text", m.noticeObj.transform));
            m.musicBarObj = Ui("MusicBar", true);
            lang.share_panel_texts = new[] { Label(m.capturePanel.transform, "Title"), Label(Obj("Share", m.capturePanel.transform).transform), Label(Obj("Close", m.capturePanel.transform).transform) };
            lang.achieve_reward_panel_texts = new[] { Add<Text>(Obj("Title", m.achievePanel.transform)) };
            Transform config = Ui("ConfigPanel").transform;
            lang.config_panel_texts = new Text[8];
            for (int i = 0; i < 8; i++)
                lang.config_panel_texts[i] = Label(config, "Text " + i);

            // ---------------------------------------------------------- music
            MusicManager music = Add<MusicManager>(Obj("MusicManager"));
            music.BGMAudio = Add<AudioSource>(music.gameObject);
            // Five tracks with index-matched arrays: clips and the _ko arrays stay null, while
            // titles and composers are filled.
            music.BGMClips = new AudioClip[5];
            music.BGMComposers = new[] { "Mina Park", "Leo Stone", "Ana Reed", "Sam Lee", "Yuri Kim" };
            music.BGMTitles = new[] { "Morning Dew", "Sunny Path", "Rain on Leaves", "Evening Breeze", "Starry Garden" };
            music.BGMComposers_ko = new string[5];
            music.BGMTitles_ko = new string[5];
            music.musicPlayBarTitleText = Add<Text>(Obj("Title", m.musicBarObj.transform));
            music.musicListGroupTr = Obj("MusicList", m.musicBarObj.transform).transform;
            // Each track row has Idle (0), a hidden Playing (1), Title (2) and Time (3).
            for (int i = 0; i < 5; i++)
            {
                Transform row = Obj("Track " + i, music.musicListGroupTr).transform;
                Obj("Idle", row);
                Obj("Playing", row, false);
                Add<Text>(Obj("Title", row));
                Add<Text>(Obj("Time", row));
            }

            // ---------------------------------------------------------- edit
            EditManager editM = Add<EditManager>(Obj("EditManager"));
            // The field is named as a string, so renaming currentEditObj in EditManager means
            // changing this text too.
            Engine.LeaveNull(editM, "currentEditObj");
            editM.inventoryPanel = Ui("Inventory");
            editM.invenList = Obj("List", editM.inventoryPanel.transform);
            // Each of the six slots has Frame (0), an Image Item (1), Badge (2) and an Image Stage
            // (3) holding a Percent Text.
            for (int i = 0; i < 6; i++)
            {
                Transform slot = Obj("Slot " + i, editM.invenList.transform).transform;
                Obj("Frame", slot);
                Add<Image>(Obj("Item", slot));
                Obj("Badge", slot);
                Add<Text>(Obj("Percent", Add<Image>(Obj("Stage", slot)).gameObject.transform));
            }
            editM.buyPlantBtn = Obj("BuyPlant", editM.inventoryPanel.transform, false);
            editM.prevInvenBtn = Obj("PrevPage", editM.inventoryPanel.transform, false);
            editM.nextInvenBtn = Obj("NextPage", editM.inventoryPanel.transform, false);
            editM.editBar = Ui("EditBar");
            // HideEdit sits inside the inventory panel, not under the UI root, so Screen lists no
            // header for it.
            editM.hideEditBtn = Obj("HideEdit", editM.inventoryPanel.transform);
            editM.zoomBtn = Ui("ZoomBtn", true);
            editM.growSprites = Sprites(4);

            // ---------------------------------------------------------- animals' events
            EventManager eventM = Add<EventManager>(Obj("EventManager"));
            eventM.animalEventOpen = new int[20];
            eventM.eventShowingImgs = Sprites(4);
            eventM.talkPanel = Ui("TalkPanel");
            eventM.talkText = Add<Text>(Obj("Text", eventM.talkPanel.transform));
            eventM.talkNextBtn = Obj("Next", eventM.talkPanel.transform, false);
            eventM.talkPrevBtn = Obj("Prev", eventM.talkPanel.transform, false);
            eventM.foodPanel = Ui("FoodPanel");
            eventM.foodListGroupTr = Obj("List", eventM.foodPanel.transform).transform;
            // Each of the ten slots holds one hidden Food item with Icon (0), Frame (1), Hearts
            // (2), Name (3) and Count (4).
            for (int i = 0; i < 10; i++)
            {
                Transform slot = Obj("Slot " + i, eventM.foodListGroupTr).transform;
                Transform item = Obj("Food", slot, false).transform;
                Add<Image>(Obj("Icon", item));
                Obj("Frame", item);
                Add<Image>(Obj("Hearts", item));
                Add<Text>(Obj("Name", item));
                Add<Text>(Obj("Count", item));
            }
            // These five children come after List, so List is the food panel's child 0 and they
            // are children 1 to 5.
            Kids(eventM.foodPanel.transform, 5);
            eventM.feedFoodPanel = Ui("FeedPanel");
            Kids(eventM.feedFoodPanel.transform, 2);
            Add<Text>(Obj("Question", eventM.feedFoodPanel.transform));
            eventM.eventDialogPanel = Ui("EventDialog");
            eventM.eventDialogText = Add<Text>(Obj("Text", eventM.eventDialogPanel.transform));
            eventM.eventDialogNextBtn = Obj("Next", eventM.eventDialogPanel.transform, false);
            eventM.eventDialogNextText = Add<Text>(Obj("Reply", eventM.eventDialogNextBtn.transform));
            eventM.eventDialogPresentImg = Add<Image>(Obj("Present", Obj("PresentBox", eventM.eventDialogPanel.transform, false).transform));
            eventM.getStatuePanel = Ui("StatuePanel");
            Kids(eventM.getStatuePanel.transform, 3);
            Add<Image>(Obj("Statue", eventM.getStatuePanel.transform));
            Add<Text>(Obj("Text", eventM.getStatuePanel.transform));
            eventM.getEndingDecoPanel = Ui("EndingPanel");
            eventM.pastEventPanel = Ui("PastEventPanel");
            eventM.pastEventSubject = Add<Text>(Obj("Subject", eventM.pastEventPanel.transform));
            eventM.pastEventTextPrefab = Engine.Prefab("PastEventText");
            Add<Text>(eventM.pastEventTextPrefab);
            eventM.pastEventImgPrefab = Engine.Prefab("PastEventImg");
            Add<Image>(eventM.pastEventImgPrefab);
            eventM.eventDialogDarkCutton = Ui("DarkCurtain");
            eventM.goldEmotion = Obj("GoldEmotion", null, false);
            // Kids returns goldEmotion's transform, so the Text object becomes its third child,
            // after "0" and "1".
            Add<Text>(Obj("Text", Kids(eventM.goldEmotion.transform, 2)));
            eventM.goodEmotion = Obj("GoodEmotion", null, false);
            eventM.badEmotion = Obj("BadEmotion", null, false);
            eventM.nothingEmotion = Obj("NothingEmotion", null, false);

            // ---------------------------------------------------------- fishing
            FishingManager fishingM = Add<FishingManager>(Obj("FishingManager"));
            fishingM.fishingPanel = Ui("FishingPanel");
            fishingM.playFishingBtn = Obj("Play", fishingM.fishingPanel.transform, false);
            Add<Text>(Obj("Label", fishingM.playFishingBtn.transform));
            fishingM.waitHitDialogObj = Obj("WaitBite", fishingM.fishingPanel.transform, false);
            fishingM.hitDialogObj = Obj("Bite", fishingM.fishingPanel.transform, false);
            fishingM.chemDialogObj = Obj("Reel", fishingM.fishingPanel.transform, false);
            fishingM.getGoldObj = Obj("GetGold", fishingM.fishingPanel.transform, false);
            // Kids returns getGoldObj's transform, so Amount is its child 1, after "0".
            Add<Text>(Obj("Amount", Kids(fishingM.getGoldObj.transform, 1)));
            fishingM.resultPanel = Obj("Result", fishingM.fishingPanel.transform, false);
            Add<Text>(Obj("Text", Obj("Win", fishingM.resultPanel.transform).transform));
            Add<Text>(Obj("Text", Obj("Lose", fishingM.resultPanel.transform).transform));
            fishingM.guideText = Add<Text>(Obj("Guide", fishingM.fishingPanel.transform));
            fishingM.fishingCat = Obj("FishingCat", null, false);
            fishingM.fishingCat.transform.position = new Vector3(-3f, -9f, -2f);
            // The ordinary cat is the first child of Animals, "Animal 1".
            fishingM.ordinaryCat = animals.GetChild(0).gameObject;
            fishingM.goldMotionTr = Kids(Obj("Coins", fishingM.fishingPanel.transform, false).transform, 5);

            // ---------------------------------------------------------- shops
            StoreManager storeM = Add<StoreManager>(Obj("StoreManager"));
            Transform shop = Ui("Shop").transform;
            // The tab buttons are Texts. ShopTab returns the inner Group of each panel / View /
            // Group chain, so tabGroupTrs index into the items directly.
            storeM.tabBtns = new[] { Add<Text>(Obj("Tab Plants", shop)), Add<Text>(Obj("Tab Decos", shop)), Add<Text>(Obj("Tab Frames", shop)) };
            storeM.tabGroupTrs = new[] { ShopTab(shop, "Plants", 29, true), ShopTab(shop, "Decos", 11, true), ShopTab(shop, "Frames", 3, false) };
            // Eleven deco prices match the eleven Decos items. Thirteen frame prices match
            // FrameCount, with the first frame free.
            storeM.decoPrices = new[] { 800, 800, 1000, 1200, 1500, 1800, 2000, 2500, 3000, 3500, 5000 };
            storeM.framePrices = new[] { 0, 5000, 10000, 20000, 30000, 40000, 50000, 60000, 70000, 80000, 90000, 100000, 120000 };
            storeM.purchasedNoticeBanner = Obj("Purchased", shop, false);
            storeM.notenoughMoneyAlertBanner = Obj("NotEnoughGold", shop, false);
            storeM.cantMoreFrameBanner = Obj("NoMoreFrames", shop, false);

            Transform cash = Ui("CashShop").transform;
            CashStoreManager cashM = Add<CashStoreManager>(cash.gameObject);
            cashM.tabBtns = new[] { Add<Text>(Obj("Tab Packages", cash)), Add<Text>(Obj("Tab Gold", cash)), Add<Text>(Obj("Tab Ads", cash)) };
            cashM.tabGroupTrs = new[] { ShopTab(cash, "Packages", 5, false), ShopTab(cash, "Gold", 6, false), ShopTab(cash, "Ads", 4, false) };
            for (int i = 0; i < 4; i++)
                Add<Text>(Obj("Timer", cashM.tabGroupTrs[2].GetChild(i).GetChild(3)));
            // Four amounts, as many as the ConsumableIDs given to the purchaser below.
            cashM.cash_gold_amounts = new[] { 10000, 55000, 120000, 300000 };
            // Package sets cover plant ids 18 to 28, each in colour 0.
            cashM.package_plants_00 = Packages(18, 19, 20);
            cashM.package_plants_01 = Packages(21, 22, 23);
            cashM.package_plants_02 = Packages(24, 25, 26);
            cashM.package_plants_03 = Packages(27, 28);
            cashM.purchasedPopupObj = Obj("Purchased", cash, false);
            cashM.cantMoreBuyBanner = Obj("CantBuy", cash, false);
            cashM.ads_reward_popup_obj = Ui("AdsRewardPopup");
            cashM.ads_reward_content_group_tr = cashM.ads_reward_popup_obj.transform;
            Obj("Gold", cashM.ads_reward_content_group_tr, false);
            Obj("Worms", cashM.ads_reward_content_group_tr, false);
            Transform foodReward = Obj("Food", cashM.ads_reward_content_group_tr, false).transform;
            Add<Text>(Obj("Text", Obj("Name", foodReward).transform));
            Obj("Frame", foodReward);
            Add<Image>(Obj("Icon", Obj("IconBox", foodReward).transform));
            Transform hintReward = Obj("Hint", cashM.ads_reward_content_group_tr, false).transform;
            Add<Image>(Obj("Thumb", hintReward));
            Add<Text>(Obj("Text", hintReward));
            cashM.block_ads_btn_timers = new GameObject[4];
            for (int i = 0; i < 4; i++)
                cashM.block_ads_btn_timers[i] = Obj("Block", cashM.tabGroupTrs[2].GetChild(i), false);
            purchaser.ConsumableIDs = new[] { "gold_10000", "gold_55000", "gold_120000", "gold_300000" };
            purchaser.OnceConsumableIDs = new[] { "package_0", "package_1", "package_2", "package_3", "package_4" };

            // cash_store: four package names, three gold pack names, then the ads tab.
            lang.present_texts = new Text[8];
            for (int i = 0; i < 7; i++)
                lang.present_texts[i] = Label(cashM.tabGroupTrs[i < 4 ? 0 : 1].GetChild(i < 4 ? i : i - 4), "Name");
            lang.present_texts[7] = cashM.tabBtns[2];
            // The order is the shop's purchased, not-enough-gold and no-more-frames banners, then
            // the cash shop's can't-buy banner.
            lang.bannser_texts = new[] { Label(storeM.purchasedNoticeBanner.transform), Label(storeM.notenoughMoneyAlertBanner.transform), Label(storeM.cantMoreFrameBanner.transform), Label(cashM.cantMoreBuyBanner.transform) };
            // Decos item 10 gets a hidden lock as well. After Previews, the four parts and
            // ColourBox it becomes child 6; for plants, child 6 is the price and the lock is child
            // 7.
            Lock(storeM.tabGroupTrs[1].GetChild(10));

            // ---------------------------------------------------------- timers
            HideAfter(2f, storeM.purchasedNoticeBanner, storeM.notenoughMoneyAlertBanner, storeM.cantMoreFrameBanner, cashM.cantMoreBuyBanner, cashM.purchasedPopupObj,
                eventM.goodEmotion, eventM.badEmotion, eventM.nothingEmotion, eventM.goldEmotion, fishingM.getGoldObj);
            // Each of the four ads-tab block covers gets a CoolTimeHide with a two-second target.
            foreach (GameObject block in cashM.block_ads_btn_timers)
                Add<CoolTimeHide>(block).targetCooltime = 2f;

        }

        static GameObject PlantPrefab(bool spriteFlag, GameObject bubble)
        {
            // The prefab's children are Body (0), EditArea (1, with a 2 by 1 collider) and Shadow
            // (2). The flag picks either a sprite renderer, or a mesh renderer with Foliage2D.
            GameObject root = Engine.Prefab(spriteFlag ? "SpritePlant" : "MeshPlant");
            GameObject body = Obj("Body", root.transform);
            EditPlant ep = Add<EditPlant>(body);
            if (spriteFlag)
                Add<SpriteRenderer>(body);
            else
            {
                Add<MeshRenderer>(body);
                Add<Foliage.Foliage2D>(body);
            }
            ep.myAnim = Add<Animator>(body);
            ep.bubblePrefab = bubble;
            GameObject area = Collider(Obj("EditArea", root.transform), 2f, 1f);
            EditArea ea = Add<EditArea>(area);
            ea.areaSprite = Add<SpriteRenderer>(area);
            ea.myEditPlant = ep;
            ea.canFixedColor = Color.green;
            ea.cannotFiexedColor = Color.red;
            // EditPlant and EditArea point at each other, so either side can reach the other.
            ep._editA = ea;
            Obj("Shadow", root.transform);
            return root;
        }

        static GameObject DecoPrefab(string name)
        {
            GameObject deco = Collider(Engine.Prefab(name), 1f, 1f);
            Deco d = Add<Deco>(deco);
            d.myAnim = Add<Animator>(deco);
            Obj("Look", deco.transform);
            d.minPos = new Vector2(-5f, -10f);
            // The top bound here is y 5, two units above the food and worm bound of 3.
            d.maxPos = new Vector2(5f, 5f);
            return deco;
        }

        /// <summary>
        /// A shop page: panel / view / group of items. With colours, child 0 of an item holds the
        /// three previews and child 5/0 the three colour buttons, the first one shown; a plant also
        /// has its price button (6) and lock cover (7).
        /// </summary>
        static Transform ShopTab(Transform shop, string name, int items, bool colours)
        {
            // Only the Plants and Packages panels start active, so each shop opens on its first
            // tab.
            Transform group = Obj("Group", Obj("View", Obj(name, shop, name == "Plants" || name == "Packages").transform).transform).transform;
            for (int i = 0; i < items; i++)
            {
                Transform item = Obj("Item " + i, group).transform;
                if (colours)
                {
                    Kids(Obj("Previews", item).transform, 3, true);
                    // Parts 1 to 4 fill children 1 to 4, which puts ColourBox at child 5, as the
                    // summary above states.
                    for (int k = 1; k < 5; k++)
                        Obj("Part " + k, item);
                    Kids(Obj("Colours", Obj("ColourBox", item).transform).transform, 3, true);
                }
                if (name == "Plants")
                {
                    Label(Obj("Price", item).transform);
                    Lock(item);
                }
            }
            return group;
        }

        /// <summary>A hidden lock cover on a shop item, a plain label in place of its art.</summary>
        static void Lock(Transform item)
        {
            // The cover starts hidden; its label reads "Locked".
            Label(Obj("Lock", item, false).transform).text = "Locked";
        }

        static PackageSet[] Packages(params int[] ids)
        {
            PackageSet[] sets = new PackageSet[ids.Length];
            for (int i = 0; i < ids.Length; i++)
                sets[i] = new PackageSet { plant_id = ids[i], color_id = 0 };
            return sets;
        }
    }

    /// <summary>
    /// The sickle's event trigger of the scene: pointer down, drag and up reach the Sickle.
    /// </summary>
    public class SickleTrigger : MonoBehaviour
    {
        /// <summary>
        /// Unity sends these mouse events only to objects with a collider, which the sickle has.
        /// Each event looks up the Sickle again through GetComponent.
        /// </summary>
        void OnMouseDown() { GetComponent<Sickle>().SickleMouseDown(); }
        void OnMouseDrag() { GetComponent<Sickle>().SickleMouseDrag(); }
        void OnMouseUp() { GetComponent<Sickle>().SickleMouseUp(); }
    }
}
