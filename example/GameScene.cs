// The "game" scene, built in code from the project's components as the Unity scene file would hold it.
//
// What a player taps (tap PATH; the HUD is always shown, every other panel shows its "Window" when opened):
//   Canvas/HUD/PauseButton               Canvas/Pause/Window/ContinueButton, .../ContinueButton2, .../MenuButton
//   Canvas/HUD/MapButton                 Canvas/Map/Window/CloseButton
//   Canvas/HUD/FamilyButton              Canvas/Family/Window/CloseButton
//                                        Canvas/Family/Window/Container/FamilyElement(Clone)#N/  (one element per character, the
//                                          player first, then consort and babies): FeedButton, MakeBabyButton, AddAttackButton,
//                                          AddEnergyButton, AddLifeButton; type .../NameInput NAME
//   Canvas/HUD/UpgradeButton             Canvas/Upgrades/Window/CloseButton, Canvas/Upgrades/Window/VideoButton,
//                                        Canvas/Upgrades/Window/Container/UpgradeElement(Clone)#N/BuyButton (one per upgrade, in
//                                          UpgradeData's order: Economy, Life, Power, Runner, Hunter)
//   Canvas/HUD/CustomizationButton       Canvas/Customization/Window/DoneButton,
//                                        .../SkinRightButton, .../SkinLeftButton, .../BuySkinButton,
//                                        .../HatRightButton, .../HatLeftButton, .../BuyHatButton, .../VideoButton,
//                                        slide .../Sliders/{Fennec,Snow,Cheeks,BigEyes,FrontFeetWide,BackFeetWide,ThickTail,
//                                          ThinTail,BellyWide,ManeWolf,Neck} 0..100,
//                                        down/up .../RotateRightButton, .../RotateLeftButton
//   Canvas/HUD/PickUpFoodButton, Canvas/HUD/EatFoodButton      (shown near a dead animal)
//   Canvas/MakeFamilyButton                                    (shown near a consort candidate)
//   Canvas/Quest/Window/AcceptButton, Canvas/Quest/Window/CancelButton   (walking into a quest giver proposes a quest)
//   Canvas/Win/Window/ResumeButton, Canvas/Win/Window/DoubleRewardButton  (a quest won)
//   Canvas/LevelUp/Window/CloseButton                          (closes 1 s after the level-up menu opens)
//   Canvas/GameOver/Window/RestartButton, Canvas/GameOver/Window/MenuButton
//   Canvas/Message/Window/CloseButton, Canvas/Message/Window/CloseButton2   (the tutorial's next-step buttons)
//   Canvas/FirstLaunch/Window/MaleButton, .../FemaleButton, .../StartButton; type Canvas/FirstLaunch/Window/NameInput NAME
//   DigZone(Clone)/DigCanvas/DigButton                         (collect-items quest, while standing in the dig zone)
// Texts worth a look: Canvas/HUD/Coins, Canvas/HUD/Food, Canvas/HUD/Timer, Canvas/Combo/Total, Canvas/Quest/Mission,
// Canvas/Notice/Window/Text, Canvas/Message/Window/Text.
// World places: the player starts at (0,0,0); quest givers at (0,0,20) (World/QuestGiver1) and (60,0,0) (World/QuestGiver2);
// destructibles at (0,0,6), (-3,0,6) and a plain "Destructible"-tagged stone at (3,0,6).
// Quest objects (instantiated at these world positions when a quest starts):
//   LevelKill: QuestWolf (0,0,35). LevelCollectItems: Mushroom1 (12,0,24), Mushroom2 (-12,0,30), Mushroom3 (0,0,40),
//   DigZone (-15,0,10) (6x2x6), Crate (10,0,10) broken by the QuestDestroyer the player carries.
//   LevelReachPoint: Point (-20,0,35), Cart (tied to the player by a joint; not moved). LevelTutorial: Finish (0,0,40).
//   LevelCollectCoins, LevelScores, LevelScoresTime: none.
using System;
using System.Linq;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Family;
using VallaTra.Game;
using VallaTra.Menu.Customization;
using VallaTra.Menu.Upgrades;
using VallaTra.Skills;
using VallaTra.Sound;
using VallaTra.Utils;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Builds the whole game scene in one static call. World objects and controllers come first,
    /// then the Canvas panels, then the templates under Prefabs. Kit.Fill runs only after all of
    /// that, and then the panels are hidden and the World and Canvas roots are switched on.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// These are the layer indices. Ground is put on 8 and the lake on 4. Both masks below are
        /// derived from these numbers, so changing an index moves the objects and every mask that
        /// looks for them.
        /// </summary>
        const int GroundLayer = 8, WaterLayer = 4;
        /// <summary>
        /// Shifting gives a one-bit mask: 1 &lt;&lt; 8 = 256 for ground and 1 &lt;&lt; 4 = 16 for
        /// water. The Ground | Water mask used for spawner raycasts is therefore 272.
        /// </summary>
        static readonly LayerMask Ground = 1 << GroundLayer;
        static readonly LayerMask Water = 1 << WaterLayer;

        public static void Build()
        {
            // The three roots split the scene. World holds the play area and its controllers,
            // Canvas holds the HUD and every panel, and Prefabs holds the templates handed to the
            // object pool and to the quest levels.
            var world = Kit.Root("World");
            var canvas = Kit.Root("Canvas");
            var prefabs = Kit.Root("Prefabs");
            // Short aliases for the three root transforms, used as parents throughout Build.
            Transform w = world.transform, c = canvas.transform, p = prefabs.transform;

            // ---------------------------------------------------------------- world: ground, player, cameras
            GameObject ground = Kit.Obj("Ground", w);
            ground.layer = GroundLayer;
            // The ground box is 2000 by 2000 and 1 thick, with its center half a unit down. Its
            // top face therefore lies at local y = 0, where the player and props stand. It is
            // solid, not a trigger.
            Box(ground, new Vector3(2000, 1, 2000), new Vector3(0, -0.5f, 0), false);
            GameObject lake = Kit.Obj("Lake", w);
            lake.layer = WaterLayer;
            // The lake is 60 by 60 and centred at local (-150, -150), so it covers x and z from
            // -180 to -120.
            lake.transform.localPosition = new Vector3(-150, 0, -150);
            // A center of -0.4 with a height of 1 puts the lake's top face at 0.1, just above the
            // ground's top at 0. A ray cast downward over the lake meets water before ground.
            Box(lake, new Vector3(60, 1, 60), new Vector3(0, -0.4f, 0), false);

            GameObject playerGo = Kit.Obj("Player", w);
            playerGo.tag = "Player";
            Animal animal = playerGo.AddComponent<Animal>();
            // A life of 20 matches the 20 given below to CharacterStats health and maxHealth. The
            // attack input is named "Fire1".
            animal.life = 20;
            animal.attackStrength = 1;
            animal.attackInput = "Fire1";
            Player player = playerGo.AddComponent<Player>(); // before Character: the player's IDamagable is Player
            PlayerUpgrades playerUpgrades = playerGo.AddComponent<PlayerUpgrades>();
            CharacterStats stats = playerGo.AddComponent<CharacterStats>();
            // The stats are passed by field name through Kit.Set. Each string has to match a field
            // of CharacterStats exactly, because the compiler does not check a name held in a
            // string.
            Kit.Set(stats, "health", 20f);
            Kit.Set(stats, "maxHealth", 20f);
            Kit.Set(stats, "speed", 5f);
            Kit.Set(stats, "rotationSpeed", 90f);
            Kit.Set(stats, "damage", 1f);
            Kit.Set(stats, "jumpForce", 5f);
            Character character = playerGo.AddComponent<Character>();
            playerGo.AddComponent<ChracterAnimator>();
            Animator playerAnimator = playerGo.AddComponent<Animator>();
            playerGo.AddComponent<PlayerInput>();
            playerGo.AddComponent<Rigidbody>();
            // The player's solid body box is 1 x 1 x 2 with its center 0.5 up. It spans y 0 to 1,
            // so its bottom rests on the ground's top face, and z -1 to 1.
            Box(playerGo, new Vector3(1, 1, 2), new Vector3(0, 0.5f, 0), false);
            PlayerCustomization playerCustomization = playerGo.AddComponent<PlayerCustomization>();
            // The Animator is handed to Player by name only after both components exist on the
            // object.
            Kit.Set(player, "animator", playerAnimator);

            // GroundCheck stays at the player's origin, level with the bottom of the body box. It
            // is the only transform in checkGroundPos and is paired with groundMask = Ground,
            // which does not include Water.
            GameObject groundCheck = Kit.Obj("GroundCheck", playerGo.transform);
            Kit.Set(character, "groundMask", Ground);
            Kit.Set(character, "checkGroundPos", new[] { groundCheck.transform });

            // The damager is a child of the player and gets the player's transform back as its
            // "character", along with a weapon damage multiplier of 1. Character receives it as
            // its damager.
            CharacterDamager damager = Kit.Obj<CharacterDamager>("Damager", playerGo.transform);
            Kit.Set(damager, "character", playerGo.transform);
            Kit.Set(damager, "weaponMultiplierDamage", 1f);
            // This trigger box is 2 x 2 x 3, centred 1.5 ahead and 0.5 up. It reaches from the
            // player's center to 3 units in front and covers y -0.5 to 1.5.
            Box(damager.gameObject, new Vector3(2, 2, 3), new Vector3(0, 0.5f, 1.5f), true);
            Kit.Set(character, "damager", damager);

            // Both attack triggers share one shape: 2 x 2 x 2, centred 1.5 ahead, so they span z
            // 0.5 to 2.5. GameState receives them as playerAttackTrigger1 and
            // playerAttackTrigger2.
            AttackTrigger attack1 = Kit.Obj<AttackTrigger>("AttackTrigger1", playerGo.transform);
            Box(attack1.gameObject, new Vector3(2, 2, 2), new Vector3(0, 0.5f, 1.5f), true);
            AttackTrigger attack2 = Kit.Obj<AttackTrigger>("AttackTrigger2", playerGo.transform);
            Box(attack2.gameObject, new Vector3(2, 2, 2), new Vector3(0, 0.5f, 1.5f), true);

            // The destroyer's sphere trigger has radius 1 and is centred 1.2 ahead, so it reaches
            // from 0.2 to 2.2 in front of the player. Its explosionForce of 10 is set by name.
            Destroyer destroyer = Kit.Obj<Destroyer>("Destroyer", playerGo.transform);
            Kit.Set(destroyer, "explosionForce", 10f);
            SphereCollider destroyerSphere = destroyer.gameObject.AddComponent<SphereCollider>();
            destroyerSphere.isTrigger = true;
            destroyerSphere.radius = 1f;
            destroyerSphere.center = new Vector3(0, 0.5f, 1.2f);

            // Model and Hat are SkinnedMeshRenderers with no mesh assigned here.
            // PlayerCustomization receives them as playerSkinnedMeshRenderer and magicPlayer.
            SkinnedMeshRenderer playerModel = Kit.Obj<SkinnedMeshRenderer>("Model", playerGo.transform);
            SkinnedMeshRenderer playerHat = Kit.Obj<SkinnedMeshRenderer>("Hat", playerGo.transform);
            // The avatar camera starts disabled at (0, 1, 2) relative to the player. It is shared
            // by PlayerCustomization and the first-launch panel, both as cameraAvatar.
            Camera avatarCamera = Kit.Obj<Camera>("AvatarCamera", playerGo.transform);
            avatarCamera.transform.localPosition = new Vector3(0, 1, 2);
            avatarCamera.enabled = false;
            GameObject questArrowGo = Kit.Obj("QuestArrow", playerGo.transform); // points at the nearest quest target
            // The arrow sits 2.5 above the player's origin, clear of the 1-high body box, and
            // moves with the player as its child.
            questArrowGo.transform.localPosition = new Vector3(0, 2.5f, 0);

            Kit.Set(playerCustomization, "cameraAvatar", avatarCamera);
            Kit.Set(playerCustomization, "playerSkinnedMeshRenderer", playerModel);
            Kit.Set(playerCustomization, "magicPlayer", playerHat);

            GameObject mainCameraGo = Kit.Obj("MainCamera", w);
            mainCameraGo.tag = "MainCamera";
            Camera mainCamera = mainCameraGo.AddComponent<Camera>();
            // If World sits at the origin, this places the camera 12 up and 12 back from the
            // player's start.
            mainCameraGo.transform.localPosition = new Vector3(0, 12, -12);
            // LookAt takes a world point. Aiming at the origin from 12 up and 12 back gives a
            // 45-degree downward view.
            mainCameraGo.transform.LookAt(Vector3.zero);
            // This builds thirty-two distances of 300, one for each of Unity's 32 layers, and
            // passes them to CameraCullDistances by field name.
            Kit.Set(mainCameraGo.AddComponent<CameraCullDistances>(), "distances", Enumerable.Repeat(300f, 32).ToArray());

            Camera mapCamera = Kit.Obj<Camera>("MapCamera", w);
            // The map camera sits 200 above the ground.
            mapCamera.transform.localPosition = new Vector3(0, 200, 0);
            // A 90-degree turn about x makes the camera look straight down.
            mapCamera.transform.localRotation = Quaternion.Euler(90, 0, 0);
            // orthographicSize is half the view's height in world units, so 100 frames a
            // 200-unit-tall area when the camera renders orthographically. The camera stays
            // disabled and is handed to MapController as renderCamera.
            mapCamera.orthographicSize = 100;
            mapCamera.enabled = false;

            // The customization preview: a model seen by its own camera, away from the play area.
            GameObject stage = Kit.Obj("CustomizationStage", w);
            // At y -100 the stage sits below the ground box, which spans -1 to 0, rather than on
            // the play surface.
            stage.transform.localPosition = new Vector3(0, -100, 0);
            SkinnedMeshRenderer previewModel = Kit.Obj<SkinnedMeshRenderer>("Model", stage.transform);
            // The preview's Animator, model transform, Hat and camera go to the customization
            // controllers, not to the player. The Hat is parented to the preview Model, so it
            // turns with the model when the rotation control drives that transform.
            Animator previewAnimator = previewModel.gameObject.AddComponent<Animator>();
            SkinnedMeshRenderer previewHat = Kit.Obj<SkinnedMeshRenderer>("Hat", previewModel.transform);
            Camera previewCamera = Kit.Obj<Camera>("Camera", stage.transform);
            previewCamera.transform.localPosition = new Vector3(0, 1, 3);
            // The preview camera is disabled here and reaches the skin controller as imageCamera.
            previewCamera.enabled = false;

            // ---------------------------------------------------------------- world: game state and controllers
            GameObject stateGo = Kit.Obj("GameState", w);
            // GameState is the hub other objects are given. It receives the player, both attack
            // triggers, and later the quest controller, the HUD and the message panel.
            GameState gameState = stateGo.AddComponent<GameState>();
            // The score multiplier starts at 1.
            gameState.scoresMultilplier = 1;
            gameState.player = player;
            gameState.playerAttackTrigger1 = attack1;
            gameState.playerAttackTrigger2 = attack2;
            // SkillController, GameTimeController and ScoreCounter share the GameState object.
            // This one time controller is handed to the pause, game-over, win, level-up, quest,
            // message, first-launch, map, upgrade, family and skin controllers.
            stateGo.AddComponent<SkillController>();
            GameTimeController timeController = stateGo.AddComponent<GameTimeController>();
            stateGo.AddComponent<ScoreCounter>();

            SoundController sound = Kit.Obj<SoundController>("Sound", w);
            // Creates four AudioSources, Source1 to Source4, as children of Sound and passes them
            // together as the sources array.
            Kit.Set(sound, "sources", Enumerable.Range(1, 4).Select(i => Kit.Obj<AudioSource>("Source" + i, sound.transform)).ToArray());
            // Each animal's name arrays are used twice. They are joined into the clip list below
            // and passed to BotPrefab as that animal's hit and death sounds, so every sound name a
            // bot is given also has a clip.
            string[] wolfHit = { "wolfHit" }, wolfDie = { "wolfDie" }, deerHit = { "deerHit" }, deerDie = { "deerDie" }, rabbitHit = { "rabbitHit" }, rabbitDie = { "rabbitDie" };
            string[] soundNames =
            {
                "get_hit", "jump", "robotAttack", "getHit", "jump2", "attack", "attack2", "hit1", "hit2", "hit3", "hit4",
                "coin", "win", "Attack_snd", "collect", "dig", "crate",
            };
            // The 17 shared names plus the six animal names make 23 AudioClips, each carrying only
            // a name. The quest sounds used further down (collect, dig and crate) are among them.
            Kit.Set(sound, "sounds", soundNames.Concat(wolfHit).Concat(wolfDie).Concat(deerHit).Concat(deerDie).Concat(rabbitHit).Concat(rabbitDie)
                .Select(n => new AudioClip { name = n }).ToArray());

            ObjectPoolManager pool = Kit.Obj<ObjectPoolManager>("Pool", w);
            PopupController popups = Kit.Obj<PopupController>("Popups", w);
            // Popups project through the main camera.
            popups.gameCamera = mainCamera;

            BotController bots = Kit.Obj<BotController>("Bots", w);
            // These names are exactly the names of the Wolf, Deer and Rabbit prefabs placed in the
            // pool list below.
            Kit.Set(bots, "botNames", new[] { "Wolf", "Deer", "Rabbit" });
            // Sets maxObjectCount 6, spawnTime 2, spawn radii 10 to 40 and spawnDestroyRadius 80.
            // The masks are filled in by SpawnerSettings.
            SpawnerSettings(bots, 6, 2, 10, 40, 80);

            LevelDependentSpawner consortSpawner = Kit.Obj<LevelDependentSpawner>("ConsortSpawner", w);
            // The name "Consort" matches the consort prefab created under Prefabs and put in the
            // pool.
            Kit.Set(consortSpawner, "consortName", "Consort");
            // Sets maxObjectCount 0, spawnTime 3, spawn radii 10 to 15 and spawnDestroyRadius 100.
            SpawnerSettings(consortSpawner, 0, 3, 10, 15, 100);

            ItemController items = Kit.Obj<ItemController>("Items", w);
            // The item names match the Coin and HealthPack prefabs in the pool list.
            items.bots = new[] { "Coin", "HealthPack" };
            // maxCount is set by name, while the other item settings are public fields.
            Kit.Set(items, "maxCount", 6);
            items.spawnTime = 2;
            items.spawnMinRadius = 10;
            items.spawnMaxRadius = 40;
            items.spawnDestroyRadius = 80;
            // The item mask is Ground alone. It does not include Water, unlike the spawners'
            // raycast mask.
            Kit.Set(items, "mask", Ground);
            // The item controller gets the player's Character component and the popup controller.
            items.player = character;
            items.popup = popups;

            GameObject familyGo = Kit.Obj("Family", w);
            FamilyController family = familyGo.AddComponent<FamilyController>();
            // The FamilySpawner lives on the same object as FamilyController and is assigned to it
            // directly.
            family.familySpawner = familyGo.AddComponent<FamilySpawner>();

            FoodController food = Kit.Obj<FoodController>("Food", w);
            food.player = player;
            // FoodController gets the same Player and PlayerUpgrades instances that sit on the
            // player object.
            food.playerUpgrades = playerUpgrades;

            // The two barrels carry a Destructible whose fxName is DestroyFx, the name of the
            // effect prefab in the pool.
            AddDestructible(w, "Barrel1", new Vector3(0, 0, 6));
            AddDestructible(w, "Barrel2", new Vector3(-3, 0, 6));
            // The stone has only the "Destructible" tag and a solid 1 x 1 x 1 box; it has no
            // Destructible component.
            GameObject stone = Kit.Obj("Stone", w);
            stone.tag = "Destructible";
            stone.transform.localPosition = new Vector3(3, 0, 6);
            Box(stone, new Vector3(1, 1, 1), new Vector3(0, 0.5f, 0), false);

            // Quest givers and quests.
            QuestGiver giver1 = QuestGiverAt(w, "QuestGiver1", new Vector3(0, 0, 20));
            QuestGiver giver2 = QuestGiverAt(w, "QuestGiver2", new Vector3(60, 0, 0));
            GameObject questsGo = Kit.Obj("Quests", w);
            QuestController quests = questsGo.AddComponent<QuestController>();
            // QuestArrow shares the Quests object with QuestController. Its arrowTransform is the
            // QuestArrow child of the player, so the arrow travels with the player.
            QuestArrow questArrow = questsGo.AddComponent<QuestArrow>();
            Kit.Set(questArrow, "arrowTransform", questArrowGo.transform);
            // GameState keeps the quest controller. The controller is given the quest GUI and the
            // arrow further down, once those exist.
            gameState.questController = quests;

            // Map icons following their targets.
            GameObject mapIcons = Kit.Obj("MapIcons", w);
            // Creates one MapObject per target, named after that target (Player, QuestGiver1 or
            // QuestGiver2). The MapObjects sit under MapIcons rather than under their targets, and
            // each is given its target to follow.
            foreach (Transform target in new[] { playerGo.transform, giver1.transform, giver2.transform })
                Kit.Obj<MapObject>(target.name, mapIcons.transform).target = target;

            // ---------------------------------------------------------------- canvas: HUD
            GameObject hudGo = Kit.Obj("HUD", c);
            // HUDController gets its texts, bars and the player by field name. It stays active,
            // because the HUD is not in the list of objects hidden at the end.
            HUDController hud = hudGo.AddComponent<HUDController>();
            Transform h = hudGo.transform;
            // The XP bar is passed as its transform, not as the Image that Kit.Obj also adds to
            // it.
            Kit.Set(hud, "xpBottomImageRectTransform", Kit.Obj("XpBar", h, typeof(Image)).transform);
            Kit.Set(hud, "levelStateText", Kit.Obj<Text>("LevelState", h));
            Kit.Set(hud, "levelTimerText", Kit.Obj<Text>("Timer", h));
            Kit.Set(hud, "foodText", Kit.Obj<Text>("Food", h));
            Kit.Set(hud, "coinsText", Kit.Obj<Text>("Coins", h));
            Kit.Set(hud, "healthImage", Kit.Obj<Image>("Health", h));
            Kit.Set(hud, "energyImage", Kit.Obj<Image>("Energy", h));
            Kit.Set(hud, "player", player);
            // The HUD's Avatar RawImage is handed to PlayerCustomization, not to the HUD
            // controller.
            Kit.Set(playerCustomization, "avatar", Kit.Obj<RawImage>("Avatar", h));
            GameObject joystick = Kit.Obj("Joystick", h, typeof(Image));
            // The joystick Handle's transform is given to the tutorial later as
            // joystickDragGesture.
            Transform joystickHandle = Kit.Obj("Handle", joystick.transform, typeof(Image)).transform;
            // The pick-up and eat buttons are HUD children but are owned by FoodController. Both
            // are hidden at the end of Build.
            food.pickUpFoodBtn = Kit.Obj<Button>("PickUpFoodButton", h);
            food.eatFoodBtn = Kit.Obj<Button>("EatFoodButton", h);
            // These open buttons are wired to their panels further down: map, family, upgrade,
            // customization, and pause through openPauseMenuButton.
            Button mapButton = Kit.Obj<Button>("MapButton", h);
            Button familyButton = Kit.Obj<Button>("FamilyButton", h);
            Button upgradeButton = Kit.Obj<Button>("UpgradeButton", h);
            Button customizationButton = Kit.Obj<Button>("CustomizationButton", h);
            Button pauseButton = Kit.Obj<Button>("PauseButton", h);
            // The HUD is handed to GameState by field name.
            Kit.Set(gameState, "hud", hud);

            // MakeFamilyButton is a direct Canvas child, outside the HUD, and starts hidden.
            family.makeFamily = Kit.Obj<Button>("MakeFamilyButton", c);

            // Combo counter.
            GameObject comboGo = Kit.Obj("Combo", c);
            // The combo's Hit object is passed twice, as a GameObject and as its own Image. Both
            // the static "combo" label and the Count text are children of Hit.
            GUIComboCounter combo = comboGo.AddComponent<GUIComboCounter>();
            Kit.Set(combo, "totalScores", Kit.Obj<Text>("Total", comboGo.transform));
            GameObject comboHit = Kit.Obj("Hit", comboGo.transform, typeof(Image));
            Kit.Set(combo, "comboHitGameobject", comboHit);
            Kit.Set(combo, "comboHitImage", comboHit.GetComponent<Image>());
            Kit.Set(combo, "comboTextStatic", Label(comboHit.transform, "Label", "combo"));
            Kit.Set(combo, "comboText", Kit.Obj<Text>("Count", comboHit.transform));
            // The combo cooldown is 2.
            Kit.Set(combo, "comboCooldown", 2f);

            // Scene loader (loading panel).
            SceneLoader loader = Kit.Obj<SceneLoader>("Loading", c);
            // The loading panel is a Window under Loading. Pause and game over both receive this
            // same loader.
            GameObject loadingWindow = Window(loader.transform);
            Kit.Set(loader, "loading", loadingWindow);
            Kit.Set(loader, "loadingProgress", Kit.Obj<Image>("Progress", loadingWindow.transform));
            Kit.Set(loader, "image", Kit.Obj<Image>("Image", loadingWindow.transform));

            // Pause.
            PauseState pause = Kit.Obj<PauseState>("Pause", c);
            // The pause screen opens from the HUD's PauseButton. Its ContinueButton,
            // ContinueButton2 and MenuButton are all children of the hidden window.
            GameObject pauseWindow = Window(pause.transform);
            Kit.Set(pause, "gamePauseScreen", pauseWindow);
            Kit.Set(pause, "openPauseMenuButton", pauseButton);
            Kit.Set(pause, "continueButton", Kit.Obj<Button>("ContinueButton", pauseWindow.transform));
            Kit.Set(pause, "continueButton2", Kit.Obj<Button>("ContinueButton2", pauseWindow.transform));
            Kit.Set(pause, "menuButton", Kit.Obj<Button>("MenuButton", pauseWindow.transform));
            Kit.Set(pause, "sceneLoader", loader);
            Kit.Set(pause, "timeController", timeController);

            // Game over.
            GameOverState gameOver = Kit.Obj<GameOverState>("GameOver", c);
            // The game-over window gets a fixed "Game over" title. GameOverState is also handed
            // the GameState, the scene loader and the time controller.
            GameObject gameOverWindow = Window(gameOver.transform);
            Label(gameOverWindow.transform, "Title", "Game over");
            Kit.Set(gameOver, "gameOverScreen", gameOverWindow);
            Kit.Set(gameOver, "game", gameState);
            Kit.Set(gameOver, "restartButton", Kit.Obj<Button>("RestartButton", gameOverWindow.transform));
            Kit.Set(gameOver, "menuButton", Kit.Obj<Button>("MenuButton", gameOverWindow.transform));
            Kit.Set(gameOver, "sceneLoader", loader);
            Kit.Set(gameOver, "gameTime", timeController);

            // Quest win menu.
            GameStateFinish win = Kit.Obj<GameStateFinish>("Win", c);
            // The win window gets Money and Xp texts and star images Star1 to Star3.
            GameObject winWindow = Window(win.transform);
            Kit.Set(win, "winMenu", winWindow);
            Kit.Set(win, "time", timeController);
            Kit.Set(win, "moneyText", Kit.Obj<Text>("Money", winWindow.transform));
            Kit.Set(win, "xpText", Kit.Obj<Text>("Xp", winWindow.transform));
            // The resume button is passed twice: as a Button and as its transform
            // (resumeButtonRectTr).
            Button resume = Kit.Obj<Button>("ResumeButton", winWindow.transform);
            Kit.Set(win, "resumeButton", resume);
            Kit.Set(win, "resumeButtonRectTr", resume.transform);
            // The double-reward button is a RewardVideoButton made by VideoButton.
            Kit.Set(win, "doubleRewardButton", VideoButton("DoubleRewardButton", winWindow.transform));
            Stars(win, winWindow.transform);

            // Level up.
            LevelUpMenu levelUp = Kit.Obj<LevelUpMenu>("LevelUp", c);
            // The level-up panel also receives the win window as "winmenu", so two controllers
            // hold references to that same object.
            GameObject levelUpWindow = Window(levelUp.transform);
            Kit.Set(levelUp, "lvlUpMenu", levelUpWindow);
            Kit.Set(levelUp, "winmenu", winWindow);
            Kit.Set(levelUp, "gameTime", timeController);
            // The Close button is given both as a Button and as its transform.
            Button levelUpClose = Kit.Obj<Button>("CloseButton", levelUpWindow.transform);
            Kit.Set(levelUp, "close", levelUpClose);
            Kit.Set(levelUp, "closeRectTr", levelUpClose.transform);
            Kit.Set(levelUp, "levelUpMessage", Kit.Obj<Text>("Message", levelUpWindow.transform));
            Kit.Set(levelUp, "nextLevelTextValue", Kit.Obj<Text>("NextLevelXp", levelUpWindow.transform));
            Stars(levelUp, levelUpWindow.transform);

            // Quest proposal and mission text.
            QuestGUIController questGui = Kit.Obj<QuestGUIController>("Quest", c);
            // The proposal window holds the quest text, the Accept and Cancel buttons and the
            // giver avatar.
            GameObject questWindow = Window(questGui.transform);
            // Mission is parented to the Quest object, not to its Window. It therefore stays
            // visible when the proposal window is hidden.
            Kit.Set(questGui, "missionText", Kit.Obj<Text>("Mission", questGui.transform));
            Kit.Set(questGui, "timeController", timeController);
            Kit.Set(questGui, "questProposalWindow", questWindow);
            Kit.Set(questGui, "questText", Kit.Obj<Text>("Text", questWindow.transform));
            Kit.Set(questGui, "acceptButton", Kit.Obj<Button>("AcceptButton", questWindow.transform));
            Kit.Set(questGui, "cancelButton", Kit.Obj<Button>("CancelButton", questWindow.transform));
            Kit.Set(questGui, "giverAvatar", Kit.Obj<RawImage>("GiverAvatar", questWindow.transform));
            // The quest GUI is given the win controller, and the quest controller is given both
            // the GUI and the arrow.
            Kit.Set(questGui, "winMenu", win);
            Kit.Set(quests, "questGUI", questGui);
            Kit.Set(quests, "questArrow", questArrow);

            // Notices (errors and family messages) that fade out.
            GUITextFadeOut notice = Kit.Obj<GUITextFadeOut>("Notice", c);
            // One notice panel is shared by three users: FamilyController's message,
            // FamilyInfoController's textMessage and the first-launch textMessage.
            GameObject noticeWindow = Window(notice.transform);
            Kit.Set(notice, "objectToFade", noticeWindow);
            Kit.Set(notice, "textUI", Kit.Obj<Text>("Text", noticeWindow.transform));
            family.message = notice;

            // Upgrades shop.
            UpgradeController upgrades = Kit.Obj<UpgradeController>("Upgrades", c);
            // The Upgrades controller gets its window twice, as the GameObject and as its
            // transform (upgradeRect). Element clones go into the Container child.
            GameObject upgradesWindow = Window(upgrades.transform);
            Kit.Set(upgrades, "upgradeGameobject", upgradesWindow);
            Kit.Set(upgrades, "upgradeRect", upgradesWindow.transform);
            Kit.Set(upgrades, "container", Kit.Obj("Container", upgradesWindow.transform).transform);
            Kit.Set(upgrades, "openButton", upgradeButton);
            Kit.Set(upgrades, "closeButton", Kit.Obj<Button>("CloseButton", upgradesWindow.transform));
            Kit.Set(upgrades, "moneyText", Kit.Obj<Text>("Money", upgradesWindow.transform));
            Kit.Set(upgrades, "reward", VideoButton("VideoButton", upgradesWindow.transform));
            Kit.Set(upgrades, "time", timeController);
            // The element template is built under Prefabs by UpgradeElementPrefab, not under the
            // Canvas.
            Kit.Set(upgrades, "upgradePrefab", UpgradeElementPrefab(p));

            // Family menu.
            FamilyInfoController familyInfo = Kit.Obj<FamilyInfoController>("Family", c);
            // The family Close button is kept in a local variable because the tutorial also
            // receives it as familyCloseButton.
            GameObject familyWindow = Window(familyInfo.transform);
            Button familyClose = Kit.Obj<Button>("CloseButton", familyWindow.transform);
            Kit.Set(familyInfo, "familyGameobject", familyWindow);
            Kit.Set(familyInfo, "rectFamily", familyWindow.transform);
            Kit.Set(familyInfo, "container", Kit.Obj("Container", familyWindow.transform).transform);
            Kit.Set(familyInfo, "openButton", familyButton);
            Kit.Set(familyInfo, "closeButton", familyClose);
            Kit.Set(familyInfo, "textMessage", notice);
            Kit.Set(familyInfo, "familyController", family);
            Kit.Set(familyInfo, "time", timeController);
            // Family elements are cloned from a template built under Prefabs. Each clone is one
            // row with its own name input, stats and buttons.
            Kit.Set(familyInfo, "familyElementPrefab", FamilyElementPrefab(p));

            // Messages (the tutorial's steps).
            GameMessage message = Kit.Obj<GameMessage>("Message", c);
            GameObject messageWindow = Window(message.transform);
            // The message panel's fields are set directly, except for the time controller.
            // GameState receives the panel as gameMessage.
            message.messageObject = messageWindow;
            message.messageText = Kit.Obj<Text>("Text", messageWindow.transform);
            message.shortDescriptionText = Kit.Obj<Text>("ShortText", messageWindow.transform);
            message.closeButton = Kit.Obj<Button>("CloseButton", messageWindow.transform);
            message.closeButton2 = Kit.Obj<Button>("CloseButton2", messageWindow.transform);
            Kit.Set(message, "timeController", timeController);
            Kit.Set(gameState, "gameMessage", message);

            Tutorial tutorial = Kit.Obj<Tutorial>("Tutorial", c);
            tutorial.message = message;
            tutorial.joystickDragGesture = joystickHandle;
            // The message panel's two close buttons double as the tutorial's next-step buttons.
            tutorial.nextStepButton = message.closeButton;
            tutorial.nextStepButton2 = message.closeButton2;
            tutorial.familyButton = familyButton;
            tutorial.familyCloseButton = familyClose;
            // Builds twelve steps with keys tutorial1 to tutorial12. Each has an empty short
            // message and empty arrays of elements to activate and deactivate.
            tutorial.tutorialSteps = Enumerable.Range(1, 12).Select(i => new TutorialStep
            {
                localizationMessage = "tutorial" + i,
                shortLocalizationMessage = "",
                setActiveElements = new GameObject[0],
                setInActiveElements = new GameObject[0],
            }).ToArray();
            // The web-step list is an empty array rather than null.
            tutorial.tutorialWebSteps = new TutorialStep[0];

            // First launch: name and sex.
            CustomizationSexAndName firstLaunch = Kit.Obj<CustomizationSexAndName>("FirstLaunch", c);
            // The first-launch window gets a fixed title and a name input.
            GameObject firstLaunchWindow = Window(firstLaunch.transform);
            Label(firstLaunchWindow.transform, "Title", "Name your fox and choose its sex");
            Kit.Set(firstLaunch, "customizationMenu", firstLaunchWindow);
            // The first-launch panel shares the avatar camera, the tutorial, the time controller
            // and the notice panel with the other panels.
            Kit.Set(firstLaunch, "cameraAvatar", avatarCamera);
            Kit.Set(firstLaunch, "tutorial", tutorial);
            Kit.Set(firstLaunch, "time", timeController);
            Kit.Set(firstLaunch, "input", Kit.Obj<InputField>("NameInput", firstLaunchWindow.transform));
            // The Male and Female objects each get an Image and a Button, and only the Button is
            // passed on.
            Kit.Set(firstLaunch, "male", Kit.Obj("MaleButton", firstLaunchWindow.transform, typeof(Image), typeof(Button)).GetComponent<Button>());
            Kit.Set(firstLaunch, "female", Kit.Obj("FemaleButton", firstLaunchWindow.transform, typeof(Image), typeof(Button)).GetComponent<Button>());
            Kit.Set(firstLaunch, "startGame", Kit.Obj<Button>("StartButton", firstLaunchWindow.transform));
            Kit.Set(firstLaunch, "textMessage", notice);

            // Map.
            MapController map = Kit.Obj<MapController>("Map", c);
            GameObject mapWindow = Window(map.transform);
            // The cast requires Kit.Obj to have given this canvas child a RectTransform. The
            // scroll view is 800 x 600.
            RectTransform scrollView = (RectTransform)Kit.Obj("ScrollView", mapWindow.transform).transform;
            scrollView.sizeDelta = new Vector2(800, 600);
            RectTransform mapContent = (RectTransform)Kit.Obj("Content", scrollView, typeof(RawImage)).transform;
            // The 2000 x 2000 content is 2.5 times the view's width and about 3.3 times its
            // height, so the map has to be scrolled.
            mapContent.sizeDelta = new Vector2(2000, 2000);
            Kit.Set(map, "renderCamera", mapCamera);
            Kit.Set(map, "mapGameobject", mapWindow);
            Kit.Set(map, "mapRect", mapWindow.transform);
            Kit.Set(map, "openButton", mapButton);
            Kit.Set(map, "closeButton", Kit.Obj<Button>("CloseButton", mapWindow.transform));
            Kit.Set(map, "time", timeController);
            // MapController gets the content RawImage's rect and the scroll view, under the field
            // name "skrollView".
            Kit.Set(map, "content", mapContent);
            Kit.Set(map, "skrollView", scrollView);

            // Customization: skins, hats, phenotype, model rotation.
            GameObject customizationGo = Kit.Obj("Customization", c);
            Transform cu = customizationGo.transform;
            GameObject customizationWindow = Window(cu);
            Transform cw = customizationWindow.transform;
            // All four customization controllers share one object. Skins and hats are linked
            // through the "magicDress" field, and the preview model and camera come from the stage
            // built earlier.
            CustomizationSkinController skins = customizationGo.AddComponent<CustomizationSkinController>();
            CustomizationHatController hats = customizationGo.AddComponent<CustomizationHatController>();
            CustomizationPhenotype phenotype = customizationGo.AddComponent<CustomizationPhenotype>();
            CustomizationCharacterRotation rotation = customizationGo.AddComponent<CustomizationCharacterRotation>();
            Kit.Set(skins, "customizationRect", cw);
            Kit.Set(skins, "imageCamera", previewCamera);
            Kit.Set(skins, "customizationCharAnimator", previewAnimator);
            Kit.Set(skins, "playerModelTransform", previewModel.transform);
            Kit.Set(skins, "customizationButton", customizationButton);
            Kit.Set(skins, "customizationMenu", customizationWindow);
            // The DoneButton is passed to the skin controller as "customizationElement".
            Kit.Set(skins, "customizationElement", Kit.Obj<Button>("DoneButton", cw));
            Kit.Set(skins, "rightButtonChangeSkin", Kit.Obj<Button>("SkinRightButton", cw));
            Kit.Set(skins, "leftButtonChangeSkin", Kit.Obj<Button>("SkinLeftButton", cw));
            Kit.Set(skins, "buySkinButton", Kit.Obj<Button>("BuySkinButton", cw));
            Kit.Set(skins, "priceText", Kit.Obj<Text>("SkinPrice", cw));
            Kit.Set(skins, "gameTime", timeController);
            Kit.Set(skins, "magicDress", hats);
            Kit.Set(skins, "reward", VideoButton("VideoButton", cw));
            Kit.Set(skins, "playerCustomization", playerCustomization);
            Kit.Set(hats, "rightButtonChangeDress", Kit.Obj<Button>("HatRightButton", cw));
            Kit.Set(hats, "leftButtonChangeDress", Kit.Obj<Button>("HatLeftButton", cw));
            Kit.Set(hats, "buyDressButton", Kit.Obj<Button>("BuyHatButton", cw));
            Kit.Set(hats, "dressPriceText", Kit.Obj<Text>("HatPrice", cw));
            Kit.Set(hats, "magicTransform", previewHat.transform);
            Kit.Set(hats, "magicRenderer", previewHat);
            // Sliders are a child of the customization window, so they are hidden along with it.
            Transform sliders = Kit.Obj("Sliders", cw).transform;
            // Creates one slider per name in the BlendShapes enum, in the enum's declared order.
            foreach (string shape in Enum.GetNames(typeof(CustomizationPhenotype.BlendShapes)))
            {
                Slider slider = Kit.Obj<Slider>(shape, sliders);
                // maxValue is 100 and minValue keeps its default, so each slider runs from 0 to
                // 100.
                slider.maxValue = 100;
                // The field name is the blend shape with a lowercased first letter plus "Slider".
                // For example, "BigEyes" becomes "bigEyesSlider". Renaming an enum member
                // therefore needs a matching field in CustomizationPhenotype.
                Kit.Set(phenotype, char.ToLowerInvariant(shape[0]) + shape.Substring(1) + "Slider", slider);
            }
            Kit.Set(phenotype, "customizationSMR", previewModel);
            // The rotation drives the preview model, and the preview hat follows as its child, at
            // 90 degrees per unit of time.
            Kit.Set(rotation, "rotationObj", previewModel.transform);
            Kit.Set(rotation, "rotationSpeed", 90f);
            // The rotate controls are EventTriggerCallbacks rather than Buttons.
            Kit.Set(rotation, "rightButton", Kit.Obj<EventTriggerCallbacks>("RotateRightButton", cw));
            Kit.Set(rotation, "leftButton", Kit.Obj<EventTriggerCallbacks>("RotateLeftButton", cw));

            // ---------------------------------------------------------------- prefabs (pool and quests)
            GameObject popup = Kit.Obj("Popup", p);
            // Popup and PopupXp templates both move at speed 1 and show a TextMesh child. The XP
            // version also has a SpriteRenderer icon.
            Popup popupComponent = popup.AddComponent<Popup>();
            popupComponent.speed = 1;
            popupComponent.textMesh = Kit.Obj<TextMesh>("Text", popup.transform);

            GameObject popupXp = Kit.Obj("PopupXp", p);
            PopupXp popupXpComponent = popupXp.AddComponent<PopupXp>();
            popupXpComponent.speed = 1;
            popupXpComponent.textMesh = Kit.Obj<TextMesh>("Text", popupXp.transform);
            popupXpComponent.spriteRenderer = Kit.Obj<SpriteRenderer>("Icon", popupXp.transform);
            // A light blue is used for XP popups.
            popupXpComponent.xpColor = new Color(0.3f, 0.6f, 1f);

            // The pool's three animals come from one builder. They differ in bot class and
            // numbers: wolf 2 damage and 3 health, deer 1 and 3, rabbit 0 and 2. The rabbit's
            // attack range is 6 where the others have 2.
            GameObject wolf = BotPrefab<AnimalBot>(p, "Wolf", speed: 3, xp: 20, damage: 2, health: 3, attackRange: 2, pursueRange: 12, wolfHit, wolfDie);
            GameObject deer = BotPrefab<AnimalBotPeasful>(p, "Deer", speed: 3, xp: 15, damage: 1, health: 3, attackRange: 2, pursueRange: 12, deerHit, deerDie);
            GameObject rabbit = BotPrefab<AnimalBotCoward>(p, "Rabbit", speed: 3, xp: 10, damage: 0, health: 2, attackRange: 6, pursueRange: 12, rabbitHit, rabbitDie);

            // The consort carries Bot, Consort, SkillUpgrade, NavMeshAgent, Animator, Animal and
            // AnimalAIControl.
            GameObject consort = Kit.Obj("Consort", p, typeof(Bot), typeof(Consort), typeof(SkillUpgrade), typeof(NavMeshAgent), typeof(Animator), typeof(Animal), typeof(AnimalAIControl));
            consort.GetComponent<Consort>().fx = Kit.Obj("Fx", consort.transform, typeof(ParticleSystem));
            // The consort's Fx particle child is switched off on the template.
            consort.GetComponent<Consort>().fx.SetActive(false);
            // The consort's trigger box is 3 x 2 x 3 and it has a map icon.
            Box(consort, new Vector3(3, 2, 3), new Vector3(0, 0.5f, 0), true);
            MapIcon(consort.transform);

            // The baby has the same kind of component set as the consort, without Consort itself.
            // It has a map icon but no collider.
            GameObject baby = Kit.Obj("Baby", p, typeof(Bot), typeof(SkillUpgrade), typeof(NavMeshAgent), typeof(Animal), typeof(AnimalAIControl), typeof(Animator));
            MapIcon(baby.transform);

            GameObject coin = Kit.Obj("Coin", p, typeof(CoinItem));
            // Coins and health packs share a 1 x 2 x 1 trigger box centred 1 up, so the box spans
            // the ground to a height of 2.
            Box(coin, new Vector3(1, 2, 1), new Vector3(0, 1, 0), true);
            GameObject healthPack = Kit.Obj("HealthPack", p, typeof(HealthPackItem));
            Box(healthPack, new Vector3(1, 2, 1), new Vector3(0, 1, 0), true);
            GameObject destroyFx = Kit.Obj("DestroyFx", p, typeof(ParticleSystem));

            // Ten templates go into the pool. Their names are the ones the spawners, item
            // controller and barrels refer to: Wolf, Deer, Rabbit, Consort, Coin, HealthPack and
            // DestroyFx.
            Kit.Set(pool, "prefabs", new[] { popup, popupXp, wolf, deer, rabbit, consort, baby, coin, healthPack, destroyFx });

            // Quest prefabs: placed at world positions (the quest instantiates them without a parent).
            GameObject questWolf = BotPrefab<AnimalBot>(p, "QuestWolf", speed: 3, xp: 20, damage: 2, health: 3, attackRange: 2, pursueRange: 12, wolfHit, wolfDie);
            questWolf.transform.localPosition = new Vector3(0, 0, 35);
            questWolf.AddComponent<QuestSpawnerSearcher>();
            questWolf.AddComponent<DefaultArrowTarget>();

            Color mushroomColor = new Color(0.9f, 0.6f, 0.2f);
            // Select's index gives Mushroom1 to Mushroom3 in the order of these three positions.
            GameObject[] mushrooms = new[] { new Vector3(12, 0, 24), new Vector3(-12, 0, 30), new Vector3(0, 0, 40) }.Select((pos, i) =>
            {
                GameObject m = Kit.Obj("Mushroom" + (i + 1), p, typeof(QuestCollectItem), typeof(DefaultArrowTarget), typeof(MeshRenderer));
                m.transform.localPosition = pos;
                QuestCollectItem collect = m.GetComponent<QuestCollectItem>();
                // Every mushroom counts as item "mushroom", plays the "collect" sound and shows
                // orange popups.
                Kit.Set(collect, "itemName", "mushroom");
                Kit.Set(collect, "soundOnCollect", "collect");
                Kit.Set(collect, "popupColor", mushroomColor);
                Box(m, new Vector3(1, 2, 1), new Vector3(0, 1, 0), true);
                return m;
            }).ToArray();

            // The hole is the object the dig canvas instantiates.
            GameObject hole = Kit.Obj("Hole", p, typeof(MeshRenderer)); // what digging leaves on the ground
            GameObject digZone = Kit.Obj("DigZone", p, typeof(QuestOnTriggerActivateObject), typeof(DefaultArrowTarget));
            digZone.transform.localPosition = new Vector3(-15, 0, 10);
            // The dig zone's trigger is 6 x 2 x 6 and centred 1 up. Around (-15, 10) it covers x
            // -18 to -12 and z 7 to 13.
            Box(digZone, new Vector3(6, 2, 6), new Vector3(0, 1, 0), true);
            // DigCanvas is a child of the zone, so it is cloned and placed with the zone.
            QuestCanvasInstantiate digCanvas = Kit.Obj<QuestCanvasInstantiate>("DigCanvas", digZone.transform);
            digCanvas.soundOnInstantiate = "dig";
            // Digging uses the Ground mask and item "mushroom", the same item name as the
            // mushrooms and the crate.
            digCanvas.mask = Ground;
            digCanvas.itemName = "mushroom";
            digCanvas.localizationText = "dig";
            digCanvas.instantiateObj = hole;
            digCanvas.button = Kit.Obj<Button>("DigButton", digCanvas.transform);
            digCanvas.buttonText = Kit.Obj<Text>("Text", digCanvas.button.transform);
            // The zone's trigger component is handed the dig canvas as "canvas".
            Kit.Set(digZone.GetComponent<QuestOnTriggerActivateObject>(), "canvas", digCanvas);

            GameObject crate = Kit.Obj("Crate", p, typeof(QuestDestroyItem), typeof(DefaultArrowTarget), typeof(MeshRenderer));
            crate.transform.localPosition = new Vector3(10, 0, 10);
            QuestDestroyItem destroyItem = crate.GetComponent<QuestDestroyItem>();
            // Breaking the crate also yields item "mushroom", with the "crate" sound and the
            // mushroom popup colour.
            Kit.Set(destroyItem, "itemName", "mushroom");
            Kit.Set(destroyItem, "soundOnCollect", "crate");
            Kit.Set(destroyItem, "popupColor", mushroomColor);
            Box(crate, new Vector3(2, 2, 2), new Vector3(0, 1, 0), true);

            // The QuestDestroyer is tagged "Destroyer" and has a 1 x 1 x 1 trigger box.
            GameObject questDestroyer = Kit.Obj("QuestDestroyer", p, typeof(QuestDestroyer));
            questDestroyer.tag = "Destroyer";
            Box(questDestroyer, new Vector3(1, 1, 1), new Vector3(0, 0.5f, 0), true);

            GameObject point = Kit.Obj("Point", p, typeof(QuestPointReached), typeof(DefaultArrowTarget), typeof(MeshRenderer));
            point.transform.localPosition = new Vector3(-20, 0, 35);
            // The reach-point target is a 3 x 3 x 3 trigger centred 1 up.
            Box(point, new Vector3(3, 3, 3), new Vector3(0, 1, 0), true);
            // The cart's QuestCart is given the Joint on the same object.
            GameObject cart = Kit.Obj("Cart", p, typeof(QuestCart), typeof(Rigidbody), typeof(Joint), typeof(MeshRenderer));
            Kit.Set(cart.GetComponent<QuestCart>(), "joint", cart.GetComponent<Joint>());

            GameObject finish = Kit.Obj("Finish", p, typeof(QuestFinish), typeof(DefaultArrowTarget), typeof(MeshRenderer));
            finish.transform.localPosition = new Vector3(0, 0, 40);
            // The tutorial's finish is a 4 x 4 x 4 trigger.
            Box(finish, new Vector3(4, 4, 4), new Vector3(0, 1, 0), true);

            // Assigns every level's prefabs by its runtime type. With type patterns, the first
            // case that matches wins, so a level whose type fits an earlier case never reaches a
            // later one.
            foreach (Level level in GameData.Instance.levelData.levels)
            {
                switch (level)
                {
                    case LevelKill _: level.levelPrefabs = new[] { questWolf }; break;
                    // The collect-items level receives the three mushrooms, then the dig zone, the
                    // crate and the quest destroyer, in that order.
                    case LevelCollectItems _: level.levelPrefabs = mushrooms.Concat(new[] { digZone, crate, questDestroyer }).ToArray(); break;
                    case LevelReachPoint _: level.levelPrefabs = new[] { point, cart }; break;
                    case LevelTutorial _: level.levelPrefabs = new[] { finish }; break;
                    // Any other level type gets an empty array, not null.
                    default: level.levelPrefabs = new GameObject[0]; break;
                }
            }

            // ---------------------------------------------------------------- placeholder art
            CustomizationData customization = GameData.Instance.customiztionData;
            foreach (Skin skin in customization.skins)
                if (skin.playerSkin == null) skin.playerSkin = new Texture2D(1, 1);
            foreach (Dress hat in customization.magic)
                if (!string.IsNullOrEmpty(hat.dressName) && hat.material == null) hat.material = new Material((Shader)null);

            // ---------------------------------------------------------------- wire, hide, wake
            Kit.Fill(prefabs, world, canvas);

            // These 17 objects start hidden: the two food buttons, the family button, the quest
            // arrow and the Window of every panel. The HUD stays visible. Mission stays visible
            // too, because it sits outside its Window.
            foreach (GameObject hidden in new[]
                     {
                         food.pickUpFoodBtn.gameObject, food.eatFoodBtn.gameObject, family.makeFamily.gameObject, questArrowGo,
                         loadingWindow, pauseWindow, gameOverWindow, winWindow, levelUpWindow, questWindow, noticeWindow,
                         upgradesWindow, familyWindow, messageWindow, firstLaunchWindow, mapWindow, customizationWindow,
                     })
                hidden.SetActive(false);

            // The roots are activated last. Any component that has not yet woken runs its Awake
            // and OnEnable only when its root goes active, after every field above is set and the
            // panels are hidden. Prefabs is not activated here.
            world.SetActive(true);
            canvas.SetActive(true);
        }

        // ---------------------------------------------------------------- helpers

        static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger)
        {
            // Adds a BoxCollider whose size and center are in the object's local space. With
            // trigger true it detects overlaps instead of blocking movement.
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.center = center;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// Every panel's visible part is a child named "Window" with an Image. Hiding that child
        /// hides the panel while its controller stays active.
        /// </summary>
        static GameObject Window(Transform parent) => Kit.Obj("Window", parent, typeof(Image));

        static Text Label(Transform parent, string name, string text)
        {
            // Creates a named Text under the parent and sets its fixed content.
            Text t = Kit.Obj<Text>(name, parent);
            t.text = text;
            return t;
        }

        /// <summary>
        /// A reward video button is one object carrying a Button and a RewardVideoButton. Only the
        /// RewardVideoButton is returned.
        /// </summary>
        static RewardVideoButton VideoButton(string name, Transform parent) =>
            Kit.Obj(name, parent, typeof(Button), typeof(RewardVideoButton)).GetComponent<RewardVideoButton>();

        static void Stars(MonoBehaviour menu, Transform window)
        {
            // Passes images Star1 to Star3 to the menu's fields star1 to star3. The menu is
            // expected to have all three fields.
            for (int i = 1; i <= 3; i++) Kit.Set(menu, "star" + i, Kit.Obj<Image>("Star" + i, window));
        }

        static void SpawnerSettings(Spawner spawner, int max, float time, float min, float maxRadius, float destroy)
        {
            // Copies the five numbers straight onto the spawner, in this parameter order: max
            // count, spawn time, min radius, max radius, destroy radius.
            spawner.maxObjectCount = max;
            spawner.spawnTime = time;
            spawner.spawnMinRadius = min;
            spawner.spawnMaxRadius = maxRadius;
            spawner.spawnDestroyRadius = destroy;
            spawner.raycastMask = Ground | Water; // the ray meets the lake's surface too, where nothing may spawn
            // Spawning is allowed only on Ground, while the ray tests both masks. A point over the
            // lake, which the ray hits first, therefore falls outside the allowed mask.
            spawner.allowToSpawnMask = Ground;
        }

        static void AddDestructible(Transform parent, string name, Vector3 position)
        {
            // Each barrel gets the Destructible tag and component, a renderer, and a solid 1 x 1 x
            // 1 box resting on the ground. Its effect name is fixed to DestroyFx.
            GameObject go = Kit.Obj(name, parent, typeof(Destructible), typeof(MeshRenderer));
            go.tag = "Destructible";
            go.transform.localPosition = position;
            Kit.Set(go.GetComponent<Destructible>(), "fxName", "DestroyFx");
            Box(go, new Vector3(1, 1, 1), new Vector3(0, 0.5f, 0), false);
        }

        static QuestGiver QuestGiverAt(Transform parent, string name, Vector3 position)
        {
            // Each quest giver is built the same way at a given local position.
            GameObject go = Kit.Obj(name, parent, typeof(QuestGiver), typeof(MeshRenderer));
            go.transform.localPosition = position;
            QuestGiver giver = go.GetComponent<QuestGiver>();
            // The 4 x 4 x 4 trigger is centred 1 up, so it spans y -1 to 3 and 2 units to each
            // side. The box Box returns is passed on as questGiverTrigger.
            Kit.Set(giver, "questGiverTrigger", Box(go, new Vector3(4, 4, 4), new Vector3(0, 1, 0), true));
            giver.giverCamera = Kit.Obj<Camera>("Camera", go.transform);
            giver.giverCamera.transform.localPosition = new Vector3(0, 1.5f, 2);
            // The giver's camera, placed 1.5 up and 2 ahead, starts disabled.
            giver.giverCamera.enabled = false;
            Kit.Set(giver, "billBoard", Kit.Obj("Billboard", go.transform, typeof(MeshRenderer)));
            Kit.Set(giver, "glowFxParticles", Kit.Obj<ParticleSystem>("Glow", go.transform));
            Kit.Set(giver, "glowFxParticles2", Kit.Obj<ParticleSystem>("Glow2", go.transform));
            // The billboard, both glow particle systems and the Guy model are children of the
            // giver.
            Kit.Set(giver, "giverGuyTransform", Kit.Obj("Guy", go.transform, typeof(MeshRenderer)).transform);
            return giver;
        }

        static void MapIcon(Transform parent)
        {
            // The icon sits 50 units above its owner and moves with it, carrying MapObjectRotation
            // and a renderer.
            GameObject icon = Kit.Obj("MapIcon", parent, typeof(MapObjectRotation), typeof(MeshRenderer));
            icon.transform.localPosition = new Vector3(0, 50, 0);
        }

        /// <summary>An animal of the pool: its bot kind, agent, animator, attack timer, body, eatable zone, health bar, map icon.</summary>
        static GameObject BotPrefab<T>(Transform prefabs, string name, float speed, int xp, float damage, float health,
            float attackRange, float pursueRange, string[] soundOnGetHit, string[] soundOnDie) where T : AnimalBotBase
        {
            // The bot class T, a NavMeshAgent, an Animator and a Timer are added together. The
            // constraint limits T to AnimalBotBase types.
            GameObject go = Kit.Obj(name, prefabs, typeof(T), typeof(NavMeshAgent), typeof(Animator), typeof(Timer));
            T bot = go.GetComponent<T>();
            // waterMask is a public field, while the remaining bot settings are passed by name.
            bot.waterMask = Water;
            Kit.Set(bot, "groundMask", Ground);
            Kit.Set(bot, "speed", speed);
            Kit.Set(bot, "xp", xp);
            Kit.Set(bot, "damage", damage);
            Kit.Set(bot, "health", health);
            Kit.Set(bot, "attackRangeDist", attackRange);
            Kit.Set(bot, "pursueRangeDist", pursueRange);
            Kit.Set(bot, "soundOnGetHit", soundOnGetHit);
            Kit.Set(bot, "soundOnDie", soundOnDie);
            // The solid body is 1 x 1 x 1.5 and sits on the ground.
            Box(go, new Vector3(1, 1, 1.5f), new Vector3(0, 0.5f, 0), false);

            EatableBot eatable = Kit.Obj<EatableBot>("Eatable", go.transform);
            // Each `as` gives null unless the bot is of that type, so which of the three fields is
            // filled follows from T.
            eatable.anBot = bot as AnimalBot;
            eatable.cowBot = bot as AnimalBotCoward;
            eatable.peBot = bot as AnimalBotPeasful;
            // The eatable zone is a 4 x 2 x 4 trigger around the bot, wider than its body.
            Box(eatable.gameObject, new Vector3(4, 2, 4), new Vector3(0, 0.5f, 0), true);

            GameObject healthBar = Kit.Obj("HealthBar", go.transform, typeof(HealthBar), typeof(MeshRenderer));
            // The health bar floats 1.8 above the bot, with a Pivot child handed to HealthBar.
            healthBar.transform.localPosition = new Vector3(0, 1.8f, 0);
            Kit.Set(healthBar.GetComponent<HealthBar>(), "pivotTransform", Kit.Obj("Pivot", healthBar.transform).transform);

            MapIcon(go.transform);
            return go;
        }

        static GameObject UpgradeElementPrefab(Transform prefabs)
        {
            // The indicator template is created directly under Prefabs, with an Enabled child. It
            // is passed to the element as indicatorPrefab rather than being placed inside the
            // element.
            GameObject indicator = Kit.Obj("Indicator", prefabs, typeof(Image));
            Kit.Obj("Enabled", indicator.transform, typeof(Image));

            GameObject go = Kit.Obj("UpgradeElement", prefabs);
            UpgradeElement element = go.AddComponent<UpgradeElement>();
            Kit.Set(element, "avatar", Kit.Obj<Image>("Avatar", go.transform));
            Kit.Set(element, "nameText", Kit.Obj<Text>("Name", go.transform));
            Kit.Set(element, "descriptionText", Kit.Obj<Text>("Description", go.transform));
            Kit.Set(element, "priceText", Kit.Obj<Text>("Price", go.transform));
            Kit.Set(element, "buyButton", Kit.Obj<Button>("BuyButton", go.transform));
            // Indicators are laid out by a HorizontalLayoutGroup.
            Kit.Set(element, "indicatorContainer", Kit.Obj("Indicators", go.transform, typeof(HorizontalLayoutGroup)).transform);
            Kit.Set(element, "indicatorPrefab", indicator);
            return go;
        }

        static GameObject FamilyElementPrefab(Transform prefabs)
        {
            // Builds one family row. Every field is set directly, and the one template serves the
            // player, the consort and the babies.
            GameObject go = Kit.Obj("FamilyElement", prefabs);
            Transform t = go.transform;
            FamilyElement element = go.AddComponent<FamilyElement>();
            element.nameInput = Kit.Obj<InputField>("NameInput", t);
            element.avatar = Kit.Obj<RawImage>("Avatar", t);
            element.maleGameObject = Kit.Obj("Male", t, typeof(Image));
            element.femaleGameObject = Kit.Obj("Female", t, typeof(Image));
            element.nameText = Kit.Obj<Text>("Name", t);
            element.availableSkillPtsText = Kit.Obj<Text>("SkillPoints", t);
            element.attackSkillPtsText = Kit.Obj<Text>("Attack", t);
            element.energySkillPtsText = Kit.Obj<Text>("Energy", t);
            element.lifeSkillPtsText = Kit.Obj<Text>("Life", t);
            element.currentLevelText = Kit.Obj<Text>("Level", t);
            element.xpToGetNextLvlText = Kit.Obj<Text>("Xp", t);
            element.makeBabyBtn = Kit.Obj<Button>("MakeBabyButton", t);
            element.feedBtn = Kit.Obj<Button>("FeedButton", t);
            element.addAttackSkillBtn = Kit.Obj<Button>("AddAttackButton", t);
            element.addEnergySkillBtn = Kit.Obj<Button>("AddEnergyButton", t);
            element.addLifeSkillBtn = Kit.Obj<Button>("AddLifeButton", t);
            // The consort and baby avatars are 1 x 1 textures created here.
            element.cosortAvatar = new Texture2D(1, 1);
            element.babyAvatar = new Texture2D(1, 1);
            return go;
        }
    }
}
