/*
 * Rebuilds the game scene in code. Each top-level object is made inactive by Root, then given its
 * components and their field values, with children added under it. Once everything is set, every
 * root is passed to StandIn.FillPlaceholders, and only then are the roots activated in creation
 * order, so no component wakes before all fields on every object are assigned. Build returns the
 * GameManager it made.
 */
using System.Collections.Generic;
using SnakeBalls;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Plays the part of the game's Unity scene: creates the objects the code finds in it, with the
    /// inspector values the code needs, and wakes them together as a scene load does.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>
        /// Holds the roots of the current build so that the closing loops fill and activate exactly
        /// those objects.
        /// </summary>
        private static readonly List<GameObject> Roots = new List<GameObject>();

        public static GameManager Build()
        {
            // Clearing the list keeps a second Build from activating roots made by an earlier one.
            // This code does not destroy those earlier objects.
            Roots.Clear();

            GameObject cameraObject = Root("Main Camera");
            cameraObject.tag = "MainCamera";
            // Camera placed 12 up and 6 back, pitched down 60 degrees toward the track.
            cameraObject.transform.position = new Vector3(0, 12, -6);
            cameraObject.transform.rotation = Quaternion.Euler(60, 0, 0);
            Camera camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<CameraFollowController>();
            PerformanceTest performanceTest = cameraObject.AddComponent<PerformanceTest>();

            GameObject lightObject = Root("Directional Light");
            Light light = lightObject.AddComponent<Light>();

            GameObject uiCanvas = Root("UI_Canvas");
            uiCanvas.layer = LayerMask.NameToLayer("UI");
            uiCanvas.AddComponent<RectTransform>();
            uiCanvas.AddComponent<Canvas>();
            GameObject shareCanvas = Root("ShareCanvas");
            shareCanvas.layer = LayerMask.NameToLayer("UI");
            shareCanvas.AddComponent<RectTransform>();
            shareCanvas.AddComponent<Canvas>();

            GameObject road = Root("CurveRoadManager");
            CurveRoadManager curveRoadManager = road.AddComponent<CurveRoadManager>();
            curveRoadManager.targetCamera = camera;
            curveRoadManager.curveMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
            // The road bends down with the square of the distance ahead of the camera.
            curveRoadManager.curveForward = new Vector3(0, 0, 0.02f);
            curveRoadManager.curveDirection = new Vector3(0, -1, 0);

            GameObject gameObject = Root("GameManager");
            GameManager gameManager = gameObject.AddComponent<GameManager>();
            // A grid of 20 rows by 5 columns.
            gameManager.row = 20;
            gameManager.columns = 5;
            gameManager.mainCamera = cameraObject;
            gameManager._directionLight = light;
            gameManager.curveRoadManager = curveRoadManager;
            gameManager.fakeLightPlane = Child(gameObject, "FakeLightPlane");
            // Particles makes children named DarkParticle0 and DarkParticle1, then LightParticle0
            // and LightParticle1.
            gameManager.mDarkParticles = Particles(gameObject, "DarkParticle", 2);
            gameManager.mLightParticles = Particles(gameObject, "LightParticle", 2);

            GameObject managers = Root("Managers");
            FuryManager fury = managers.AddComponent<FuryManager>();
            fury.furySpeedUpEffect = Child(managers, "FurySpeedUpEffect").AddComponent<ParticleSystem>();
            SoundManager sound = managers.AddComponent<SoundManager>();
            // Eleven hit sources (Hit0 to Hit10), then three each for coin and roll.
            sound.hit_audio = Sources(managers, "Hit", 11);
            sound.coin_audio = Sources(managers, "Coin", 3);
            sound.roll_audio = Sources(managers, "Roll", 3);
            AdManager adManager = managers.AddComponent<AdManager>();
            adManager.ReliveTime = 1;
            managers.AddComponent<DelayToInvoke>();
            managers.AddComponent<GuideAnimation>();
            MyTouchController touchController = managers.AddComponent<MyTouchController>();
            touchController.currentTouchType = TOUCHTYPE.MOUSE;
            GameStick gameStick = managers.AddComponent<GameStick>();
            gameStick.myTouchController = touchController;
            // The whole screen is one touch button; GameSwipe reads its swipes (BallMovementManager.useSwipe).
            GameObject touchInput = Child(managers, "TouchInput");
            // The button component sits on the same object as the controller that drives it.
            UniButton.TouchButtonController touchButtonController = touchInput.AddComponent<UniButton.TouchButtonController>();
            touchButtonController.controlledButton = touchInput.AddComponent<UniButton.Button>();
            touchInput.AddComponent<UniButton.TouchZone_ScreenRectangle>().screenRectangle = new UniButton.ScreenRectangle();
            // GameStick and GameSwipe share this one controller, so both read the same touches.
            gameStick.touchButtonController = touchButtonController;
            managers.AddComponent<GameSwipe>().touchButtonController = touchButtonController;
            SnakeManager snakeManager = managers.AddComponent<SnakeManager>();
            snakeManager._ballStartPos = Child(managers, "BallStartPos");
            // During the death animation, Y rises from 0 to 1 at half time and falls back to 0,
            // while Z goes linearly from 0 to -2.
            snakeManager.deathAnimationYCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            snakeManager.deathAnimationZCurve = AnimationCurve.Linear(0, 0, 1, -2);
            managers.AddComponent<BallManager>();
            MaterialManager materials = managers.AddComponent<MaterialManager>();
            // Three sets of eleven 1-by-1 textures, two for the floor and two each of block
            // materials and font colors.
            materials._blockTex = Textures(11);
            materials._blockDarkSideTex = Textures(11);
            materials._blockLightSideTex = Textures(11);
            materials._floorTex = Textures(2);
            materials.blockTopMaterial = new[] { new Material((Shader)null), new Material((Shader)null) };
            materials.blockTextMaterial = new[] { new Material((Shader)null), new Material((Shader)null) };
            materials._darkFontColor = new[] { Color.white, Color.white };
            materials._lightFontColor = new[] { Color.black, Color.black };
            managers.AddComponent<DeviceManager>();
            managers.AddComponent<LocalizationManager>();
            managers.AddComponent<NameManager>();
            managers.AddComponent<PurchaseManager>();
            managers.AddComponent<CommentManager>();
            SkinManager skins = managers.AddComponent<SkinManager>();
            // Four skin textures.
            skins.skins = Textures(4);

            GameObject shadows = Root("Shadows");
            ShadowManager shadowManager = shadows.AddComponent<ShadowManager>();
            // Both projector shadows share the camera's PerformanceTest and the one directional
            // light.
            shadowManager.gameShadow = Shadow(shadows, "GameShadow", performanceTest, light);
            shadowManager.skinShadow = Shadow(shadows, "SkinShadow", performanceTest, light);

            GameObject factories = Root("Factories");
            // Factory names each pool child after its type and loads the pooled model from
            // "Prefab/Pool/" plus the name given, here "Prefab/Pool/Ball".
            Factory<BallFactory, Ball>(factories, "Ball").ballsRoot = factories.transform;
            // A new AI ball waits at its root until its snake's first LateUpdate places it, so the
            // root lies off the track (at the origin the player's head would eat it).
            GameObject aiBalls = Child(factories, "AIBalls");
            // 1000 units below its parent, the root keeps waiting AI balls away from the player's
            // head.
            aiBalls.transform.localPosition = new Vector3(0, -1000, 0);
            Factory<AIBallFactory, Ball>(factories, "AIBall").ballsRoot = aiBalls.transform;
            Factory<BallItemFactory, BallItem>(factories, "Food").ballItemsRoot = factories.transform;
            Factory<BarFactory, Bar>(factories, "Bar").barsRoot = factories.transform;
            Factory<TreeBlockFactory, Block>(factories, "TreeBlock").blocksRoot = factories.transform;
            Factory<WoodBoxBlockFactory, Block>(factories, "WoodBoxBlock").blocksRoot = factories.transform;
            Factory<SoilBlockFactory, Block>(factories, "SoilBlock").blocksRoot = factories.transform;
            Factory<StoneBlockFactory, Block>(factories, "StoneBlock").blocksRoot = factories.transform;
            Factory<PillarBlockFactory, Block>(factories, "PillarBlock").blocksRoot = factories.transform;
            Factory<IronBlockFactory, Block>(factories, "IronBlock").blocksRoot = factories.transform;
            Factory<StarBlockFactory, Block>(factories, "StarBlock").blocksRoot = factories.transform;
            Factory<BlockFxFactory, BlockFxHitting>(factories, "BlockFxHitting").blockFxsRoot = factories.transform;
            // Two factories load the same prefab here and two more below, each as its own pool
            // under its own child.
            Factory<BlockFxFactory1, BlockFxHitting>(factories, "BlockFxHitting").blockFxsRoot = factories.transform;
            Factory<BlockFxFactory2, BlockFxBroken>(factories, "BlockFxBroken").blockFxsRoot = factories.transform;
            Factory<BlockFxFactory3, BlockFxBroken>(factories, "BlockFxBroken").blockFxsRoot = factories.transform;
            Factory<BulletFactory, BulletItem>(factories, "Bullet").ballsRoot = factories.transform;
            Factory<StarFactory, Star>(factories, "Star").starsRoot = factories.transform;

            // The project's layer collision matrix: bullets meet blocks only.
            int bulletLayer = LayerMask.NameToLayer("Bullet");
            // Bullets ignore Default, Food and other bullets, including a bullet against a bullet,
            // which leaves blocks on the remaining layers.
            foreach (string layer in new[] { "Default", "Food", "Bullet" })
            {
                Physics.IgnoreLayerCollision(bulletLayer, LayerMask.NameToLayer(layer));
            }

            // A scene load wakes every object once all of them hold their inspector values.
            foreach (GameObject root in Roots)
            {
                // All roots are filled before any one is activated, so no root wakes while another
                // is still unfilled.
                StandIn.FillPlaceholders(root);
            }
            foreach (GameObject root in Roots)
            {
                // Activating a root wakes it and its children together. Unity delays Awake on
                // components of inactive objects until this point, so they see the field values
                // assigned above.
                root.SetActive(true);
            }
            return gameManager;
        }

        private static GameObject Root(string name)
        {
            GameObject root = new GameObject(name);
            // Starting inactive keeps AddComponent from running Awake before the fields are set.
            root.SetActive(false);
            Roots.Add(root);
            return root;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            // Passing false keeps the child at the parent's position with zero local offset. The
            // child itself is active but stays inactive in the hierarchy until its root is
            // activated.
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static ParticleSystem[] Particles(GameObject parent, string name, int count)
        {
            ParticleSystem[] systems = new ParticleSystem[count];
            for (int i = 0; i < count; i++)
            {
                systems[i] = Child(parent, name + i).AddComponent<ParticleSystem>();
            }
            return systems;
        }

        private static AudioSource[] Sources(GameObject parent, string name, int count)
        {
            AudioSource[] sources = new AudioSource[count];
            for (int i = 0; i < count; i++)
            {
                sources[i] = Child(parent, name + i).AddComponent<AudioSource>();
            }
            return sources;
        }

        private static Texture[] Textures(int count)
        {
            Texture[] textures = new Texture[count];
            for (int i = 0; i < count; i++)
            {
                // Each texture is a new 1-by-1 Texture2D.
                textures[i] = new Texture2D(1, 1);
            }
            return textures;
        }

        private static ProjectorShadow Shadow(GameObject parent, string name, PerformanceTest test, Light light)
        {
            GameObject shadowObject = Child(parent, name);
            shadowObject.AddComponent<Projector>().material = new Material((Shader)null);
            ProjectorShadow shadow = shadowObject.AddComponent<ProjectorShadow>();
            shadow.performanceTest = test;
            shadow.directionalLight = light;
            // The lowest tier has no projector shadow. The higher tiers render 512 and 1024 square
            // textures.
            shadow.tier1 = Tier(false, 0);
            shadow.tier2 = Tier(true, 512);
            shadow.tier3 = Tier(true, 1024);
            return shadow;
        }

        private static ProjectorShadowTierSetting Tier(bool enabled, int size)
        {
            // All tiers share a projector size of 10 and an offset of 5 along z; only the on flag
            // and texture size differ.
            return new ProjectorShadowTierSetting
            {
                enableProjectorShadow = enabled,
                renderTextureWidth = size,
                renderTextureHeight = size,
                projectorSize = 10,
                offset = new Vector3(0, 0, 5)
            };
        }

        private static TFactory Factory<TFactory, TItem>(GameObject parent, string prefab)
            where TFactory : UniPool.Pool<TItem> where TItem : UniPool.PoolInstance
        {
            // The type name keeps the child names distinct even when two factories load the same
            // prefab, for example BlockFxFactory and BlockFxFactory1.
            TFactory factory = Child(parent, typeof(TFactory).Name).AddComponent<TFactory>();
            // Resources.Load returns null when no asset of type TItem is at the path, and model is
            // then left null.
            factory.model = Resources.Load<TItem>("Prefab/Pool/" + prefab);
            return factory;
        }
    }
}
