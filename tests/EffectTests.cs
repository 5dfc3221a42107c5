/*
 * Drives single scene components through their behaviour: the music crossfade and click sounds,
 * the ellipse orbit, the pickaxe spin, the button flash, unit movement, the union car path and the
 * budget key, hex-map building and mesh bending, the modal message box, the object pool and
 * CoroutineWithData. Four of the five tests start a Game without logging in. Several build
 * components on fresh inactive objects through Build, set their public fields, then activate them
 * and move time forward with Player.Frame or the "wait" command. Time.timeScale is global, so a
 * scale set partway through a test holds for every later wait in it.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Sound, scene effects, hex tiles, the message box and the helpers.</summary>
public class EffectTests
{
    /// <summary>
    /// The object is created inactive before the component is added, so Unity holds back the
    /// component's Awake and OnEnable until SetActive(true). Callers fill in public fields in
    /// between, and those callbacks then see the set values rather than defaults. The RectTransform
    /// lets UI components such as Slider and Image live on the object.
    /// </summary>
    static T Build<T>(string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void MusicCrossfadesAndLocationSounds()
    {
        using (var game = new Game(false))
        {
            // Both crossfade sources are private fields, read through Game.Field reflection; right
            // after start only the first should be playing.
            var music = new[] { (AudioSource)Game.Field(AudioManager.Instance, "musicSource1"), (AudioSource)Game.Field(AudioManager.Instance, "musicSource2") };
            Assert.True(music[0].isPlaying && !music[1].isPlaying);
            game.Run("wait 0.5");
            // After half a second at normal speed the first source is still fading in, so its
            // volume is well below full.
            Assert.InRange(music[0].volume, 0.02f, 0.2f);
            // Raising the global time scale to 40 makes the next half-second wait cover enough
            // scaled time for the fade-in to finish.
            Time.timeScale = 40;
            game.Run("wait 0.5");
            Assert.Equal(1f, music[0].volume);
            // Switching tracks starts the second source; after the wait it is at full volume,
            // while the first has faded to zero and stopped.
            AudioManager.Instance.ChangeMusic();
            Assert.True(music[1].isPlaying);
            game.Run("wait 0.5");
            Assert.Equal(1f, music[1].volume);
            Assert.Equal(0f, music[0].volume);
            Assert.False(music[0].isPlaying);
            // Put back to 1 before the location checks so their clicks and waits run at normal
            // speed.
            Time.timeScale = 1;

            game.LogIn();
            AudioSource location = Game.Find("LocationCanvas").GetComponent<AudioSource>();
            game.Run("click HUD/Shop");
            // A HUD click plays the location canvas's "click" clip, and completing a hire switches
            // that source to the "buy" clip.
            Assert.True(location.isPlaying && location.clip.name == "click");
            game.Run("click HUD/Miners");
            game.Run("click MinerPanel/NewMiner");
            game.Run("click NewMinerPanel/Hire");
            Assert.Equal("buy", location.clip.name);
        }
    }

    [Fact]
    public void SceneEffects()
    {
        using (var game = new Game(false))
        {
            Elipse elipse = Build<Elipse>("Elipse");
            elipse.a = 10; elipse.b = 5; elipse.x = 1; elipse.y = 2;
            Pickaxe pickaxe = Build<Pickaxe>("Pickaxe");
            pickaxe.slider = Build<Slider>("Speed");
            pickaxe.slider.value = 0.5f;
            ButtonFlash flash = Build<ButtonFlash>("Flash");
            Sprite on = new Sprite { name = "on" }, off = new Sprite { name = "off" };
            flash.images = new[] { on, off };
            flash.interval = 0.5f;
            flash.startDelay = 0.1f;
            flash.imageToToggle = flash.gameObject.AddComponent<Image>();
            Unit unit = Build<Unit>("Unit");
            foreach (Component c in new Component[] { elipse, pickaxe, pickaxe.slider, flash, unit }) c.gameObject.SetActive(true);
            game.Player.Frame();
            unit.destination = new Vector3(4, 0, 0);
            // After one frame the ellipse sits at angle 0.05 radians on x = 1 + 10·cos t, y = 2 +
            // 5·sin t. The pickaxe, with its slider at 0.5, has turned 10 degrees.
            Assert.Equal(new Vector3(1 + 10 * Mathf.Cos(0.05f), 2 + 5 * Mathf.Sin(0.05f), 0), elipse.transform.localPosition);
            Assert.Equal(10f, Quaternion.Angle(Quaternion.identity, pickaxe.transform.rotation), 2);
            // Calling ElipseMovement stops the orbit, so the next frame leaves the position
            // unchanged while the pickaxe keeps turning and reaches 20 degrees.
            elipse.ElipseMovement();
            Vector3 stopped = elipse.transform.localPosition;
            game.Player.Frame();
            Assert.Equal(stopped, elipse.transform.localPosition);
            Assert.Equal(20f, Quaternion.Angle(Quaternion.identity, pickaxe.transform.rotation), 2);

            // With startDelay 0.1 and interval 0.5, the image shows "on" at 0.3 s and has switched
            // to "off" by 0.8 s.
            game.Run("wait 0.3");
            Assert.Equal(on, flash.GetComponent<Image>().sprite);
            game.Run("wait 0.5");
            Assert.Equal(off, flash.GetComponent<Image>().sprite);
            // Two seconds is enough for the unit to reach its destination exactly.
            game.Run("wait 2");
            Assert.Equal(new Vector3(4, 0, 0), unit.transform.position);

            UnionScript union = Build<UnionScript>("Union");
            union.miner = new GameObject("Miner");
            union.car = new GameObject("Car");
            union.pointA = new GameObject("A").transform;
            union.pointB = new GameObject("B").transform;
            union.left = new GameObject("Left").transform;
            // A stays at the origin, B lies 10 units along x, and Left sits at (10, 0, 10).
            union.pointB.position = new Vector3(10, 0, 0);
            union.left.position = new Vector3(10, 0, 10);
            union.anim = union.gameObject.AddComponent<Animator>();
            union.gameObject.SetActive(true);
            // Before the trigger the miner is shown. One second after the "Car" trigger the miner
            // is hidden and the car is partway from A to B, with x strictly inside 1 to 9.
            game.Run("wait 0.1");
            Assert.True(union.miner.activeSelf);
            union.anim.SetTrigger("Car");
            game.Run("wait 1");
            Assert.False(union.miner.activeSelf);
            Assert.InRange(union.car.transform.position.x, 1f, 9f);
            // The car turns toward each next point from where the car is, B included on every pass.
            union.transform.position = new Vector3(20, 0, 20);
            // Tenfold speed shortens the waits for the later legs. Each heading check allows one
            // degree of error: first along +z, then along +x once the car is back at z = 0 with
            // positive x.
            Time.timeScale = 10;
            game.Until(() => union.car.transform.position.z > 0);
            Assert.Equal(0f, Quaternion.Angle(Quaternion.LookRotation(new Vector3(0, 0, 1)), union.car.transform.rotation), 1);
            game.Until(() => union.car.transform.position.z == 0 && union.car.transform.position.x > 0);
            Assert.Equal(0f, Quaternion.Angle(Quaternion.LookRotation(new Vector3(1, 0, 0)), union.car.transform.rotation), 1);

            BudgetAnimations budget = Build<BudgetAnimations>("Budget");
            budget.anim = new[] { union.anim };
            budget.extraStuff = new[] { new GameObject("Extra") };
            budget.gameObject.SetActive(true);
            // Pressing W with a BudgetAnimations component present sets the time scale to 5,
            // returns the animator to its Idle state and hides the extra object.
            game.Run("key W");
            Assert.Equal(5, Time.timeScale);
            Assert.True(union.anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            Assert.False(budget.extraStuff[0].activeSelf);
        }
    }

    static Mesh Box()
    {
        // Four vertices on corners of a cube spanning -1 to 1 on each axis. Each call builds a new
        // mesh, so every bend starts from unbent data.
        var mesh = new Mesh { vertices = new[] { new Vector3(-1, -1, -1), new Vector3(1, 1, 1), new Vector3(1, -1, 1), new Vector3(-1, 1, -1) } };
        mesh.RecalculateBounds();
        return mesh;
    }

    [Fact]
    public void HexTiles()
    {
        using (var game = new Game(false))
        {
            GameObject tile = StandIn.Asset(new GameObject("Hex"));
            tile.AddComponent<HexTile>();
            tile.AddComponent<MeshRenderer>();
            Map map = Build<Map>("Map");
            map.hexPrefab = tile;
            map.gameObject.SetActive(true);
            // StartBuilding fills the map at once with 96 tile children, each named HexTile_ plus
            // two indices.
            map.StartBuilding();
            Assert.Equal(96, map.transform.childCount);
            GameObject hex = GameObject.Find("HexTile_2_1");
            // Tile 2_1 is placed at (1.755, 0, 0.612) and marked static.
            Assert.Equal(new Vector3(1.755f, 0, 0.612f), hex.transform.position);
            Assert.True(hex.isStatic);
            // Neighbour lists are compared in order: 3_5 gives 2_5 then 4_5, and 0_7 gives only
            // 1_7.
            Assert.Equal(new[] { "HexTile_2_5", "HexTile_4_5" }, GameObject.Find("HexTile_3_5").GetComponent<HexTile>().GetNeighbours().Select(t => t.name));
            Assert.Equal(new[] { "HexTile_1_7" }, GameObject.Find("HexTile_0_7").GetComponent<HexTile>().GetNeighbours().Select(t => t.name));
            // turnShadowsOFF switches shadow casting off on every renderer under the map.
            map.turnShadowsOFF();
            Assert.All(map.GetComponentsInChildren<Renderer>(), r => Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, r.shadowCastingMode));
            // DestroyMap removes every child, so a lookup by tile name no longer finds one.
            map.DestroyMap();
            Assert.Equal(0, map.transform.childCount);
            Assert.Null(GameObject.Find("HexTile_2_1"));

            ChangeTexture texture = Build<ChangeTexture>("Texture");
            texture.gameObject.AddComponent<MeshRenderer>();
            texture.water = new[] { new Material { name = "water0" }, new Material { name = "water1" } };
            texture.grass = new[] { new Material { name = "grass0" } };
            // change and changeGrass pick a material by index from the water and grass arrays,
            // which shows up as the renderer's sharedMaterial.
            texture.change(1);
            Assert.Equal("water1", texture.GetComponent<Renderer>().sharedMaterial.name);
            texture.changeGrass(0);
            Assert.Equal("grass0", texture.GetComponent<Renderer>().sharedMaterial.name);
            // Each RotateRight turns 60 degrees, so two turns give 120. Undoing a y-rotation of
            // 120 maps +z back to itself, which shows the turn is about y. RotateLeft then turns
            // back to 60.
            texture.RotateRight();
            texture.RotateRight();
            Assert.Equal(120f, Quaternion.Angle(Quaternion.identity, texture.transform.rotation), 2);
            Assert.Equal(new Vector3(0, 0, 1), Quaternion.Euler(0, 120, 0) * Quaternion.Inverse(texture.transform.rotation) * new Vector3(0, 0, 1));
            texture.RotateLeft();
            Assert.Equal(60f, Quaternion.Angle(Quaternion.identity, texture.transform.rotation), 2);

            MeshFilter filter = texture.gameObject.AddComponent<MeshFilter>();
            foreach (ChangeTexture.BendAxis axis in new[] { ChangeTexture.BendAxis.X, ChangeTexture.BendAxis.Y, ChangeTexture.BendAxis.Z })
            {
                // Every axis gets a fresh Box, so bends never build up across passes.
                Mesh original = filter.sharedMesh = Box();
                texture.axis = axis;
                // BendHex puts a new mesh on the filter and leaves the original mesh's vertices as
                // they were.
                texture.BendHex();
                Vector3[] before = original.vertices, after = filter.sharedMesh.vertices;
                Assert.NotSame(original, filter.sharedMesh);
                Assert.Equal(Box().vertices, before);
                // The axis named keeps its coordinates; the other two bend.
                int kept = axis == ChangeTexture.BendAxis.X ? 1 : axis == ChangeTexture.BendAxis.Y ? 0 : 2;
                float[] Coords(Vector3 v) => new[] { v.x, v.y, v.z };
                Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(Coords(before[i])[kept], Coords(after[i])[kept]));
                Assert.Contains(Enumerable.Range(0, 4), i => before[i] != after[i]);
                // The bent mesh's bounds follow its new vertices: the x size equals the spread of
                // the bent x values.
                Assert.Equal(after.Max(v => v.x) - after.Min(v => v.x), filter.sharedMesh.bounds.size.x, 4);
            }
        }
    }

    [Fact]
    public void MessageBox()
    {
        using (var game = new Game())
        {
            // Constructing a MessageBox instantiates AlertBox(Clone) under LocationCanvas with
            // placeholder text until setModalMessage replaces it.
            var box = new MessageBox();
            Assert.Equal("LocationCanvas", Game.Find("AlertBox(Clone)").transform.parent.name);
            Assert.Equal("changing text", Game.Text("AlertPanel/AlertboxMessage"));
            box.setModalMessage("Mine collapsed");
            Assert.Equal("Mine collapsed", Game.Text("AlertPanel/AlertboxMessage"));
            int clicks = 0;
            box.setButtonAction(() => clicks++);
            game.Run("click AlertPanel/Button");
            Assert.Equal(1, clicks);
            // GameObject.Find returns only active objects, so hiding makes the box unfindable and
            // showModal makes it findable again.
            box.hideModal();
            Assert.Null(Game.Find("AlertBox(Clone)"));
            box.showModal();
            Assert.NotNull(Game.Find("AlertBox(Clone)"));
        }
    }

    /// <summary>
    /// Yields 1, 2 and 3, one per step, to be read back through CoroutineWithData.result.
    /// </summary>
    static IEnumerator Count()
    {
        for (int i = 1; i <= 3; i++) yield return i;
    }

    [Fact]
    public void PoolAndCoroutineWithData()
    {
        using (var game = new Game(false))
        {
            SimpleObjectPool pool = new GameObject("Pool").AddComponent<SimpleObjectPool>();
            pool.prefab = StandIn.Asset(new GameObject("Coin"));
            // GetObject hands out an instance carrying a PooledObject that points back at this
            // pool.
            GameObject coin = pool.GetObject();
            Assert.Same(pool, coin.GetComponent<PooledObject>().pool);
            // A returned object is deactivated and parented under the pool. The next GetObject
            // reuses that same instance, active again and unparented.
            pool.ReturnObject(coin);
            Assert.False(coin.activeSelf);
            Assert.Same(pool.transform, coin.transform.parent);
            Assert.Same(coin, pool.GetObject());
            Assert.True(coin.activeSelf && coin.transform.parent == null);
            GameObject stranger = new GameObject("Stranger");
            // An object the pool never handed out is destroyed by the next frame; Unity's bool
            // conversion reports a destroyed object as false.
            pool.ReturnObject(stranger);
            game.Player.Frame();
            Assert.False(stranger);

            // The coroutine's first yielded value, 1, is available at once; after a short wait
            // result holds the last one, 3.
            var data = new CoroutineWithData(pool, Count());
            Assert.Equal(1, data.result);
            game.Run("wait 0.1");
            Assert.Equal(3, data.result);
        }
    }
}
