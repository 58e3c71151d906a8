// The levels the start builds in code: only the objects that the scripts look up, with the
// components the engine scenes would give them. No scene files and no art.
using System;
using System.Linq;
using UnityEngine;

public static class Levels
{
	/// <summary>Registers every level; the mission levels share one layout.</summary>
	public static void Register()
	{
		Driver.Register("_setup", Setup);
		Driver.Register("_main_menue", MainMenue);
		Driver.Register("_splashende", () => new GameObject("_MAIN").AddComponent<SplashEndeScript>());
		Driver.Register("werkstatt", Werkstatt);
		MissionData data = Driver.Asset("MissionData").AddComponent<MissionData>();
		data.Awake();
		for (int i = 1; i <= (int)data.mission_anzahl; i++) Driver.Register(data.main_mission_datei[i], Mission);
	}

	static GameObject Obj(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>A box of the given size, its mesh as large as the part.</summary>
	static GameObject Part(string name, Transform parent, Vector3 center, Vector3 size, bool collider)
	{
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.name = name;
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		mesh.vertices = mesh.vertices.Select(v => Vector3.Scale(v, size)).ToArray();
		mesh.RecalculateBounds();
		if (!collider) UnityEngine.Object.DestroyImmediate(go.collider);
		go.transform.parent = parent;
		go.transform.position = center;
		return go;
	}

	/// <summary>A position marker that the scripts hide: a renderer and nothing else.</summary>
	static GameObject Marker(string name, Transform parent, Vector3 position, float yaw)
	{
		GameObject go = Obj(name, parent, position);
		go.transform.rotation = Quaternion.Euler(0, yaw, 0);
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static GUISkin Skin() => new GUISkin { customStyles = new[] { new GUIStyle() } };

	static GameObject Particles(string name)
	{
		GameObject go = Driver.Asset(name);
		go.AddComponent<ParticleEmitter>().emit = false;
		go.AddComponent<ParticleAnimator>();
		go.AddComponent<ParticleRenderer>();
		return go;
	}

	static void Setup()
	{
		GameObject main = new GameObject("_MAIN");
		main.AddComponent<LanguageScript>();
		main.AddComponent<SetupScript>().customSkin = Skin();
	}

	static void MainMenue()
	{
		GameObject main = new GameObject("_MAIN");
		main.AddComponent<MissionData>();
		main.AddComponent<LanguageScript>();
		main.AddComponent<HiscoreScript>().customSkin = Skin();
		MainMenueScript menu = main.AddComponent<MainMenueScript>();
		menu.customSkin = Skin();
		menu.berufSkin = Skin();
		GameObject camera = Obj("Camera", null, new Vector3(0, 20, 0));
		camera.AddComponent<Camera>();
		camera.AddComponent<Skybox>();
		Obj("MAIN_VAR", null, Vector3.zero).AddComponent<MainVarScript>();
	}

	/// <summary>One layout for every mission: a small building of concrete, steel and wood parts
	/// with one strong part, on ground beside a water basin, the player facing it from the start
	/// portal. The steel beam reaches out over a low barrier, and a slab on a post reaches over
	/// its end; a scene object stands by.</summary>
	static void Mission()
	{
		GameObject main = new GameObject("_MAIN");
		main.AddComponent<LanguageScript>();
		main.AddComponent<MissionData>();
		ZuenderScript zuender = main.AddComponent<ZuenderScript>();
		zuender.bomben_staubwolke = Particles("bomben_staubwolke");
		zuender.feuer_wolke = Particles("feuer_wolke");
		zuender.truemmer = Driver.Asset("truemmer");
		zuender.truemmer.AddComponent<MeshRenderer>();
		DialogScript dialog = main.AddComponent<DialogScript>();
		dialog.customSkin = Skin();
		dialog.hilfeSkin = Skin();
		dialog.zuendkastenSkin = Skin();
		main.AddComponent<HiscoreScript>().customSkin = Skin();
		main.AddComponent<ScreenshotScript>();

		Part("Boden", null, new Vector3(47.5f, -0.5f, 0), new Vector3(105, 1, 200), false);
		Part("Seegrund", null, new Vector3(-52.5f, -2.5f, 0), new Vector3(95, 1, 200), true);

		GameObject player = Obj("First Person Controller", null, new Vector3(0, 1, -12));
		player.AddComponent<SpielerScript>();
		GameObject camera = Obj("Main Camera", player.transform, new Vector3(0, 1.8f, -12));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<Skybox>();
		camera.AddComponent<BlurEffect>();
		new GameObject("Fadenkreuz").AddComponent<GUITexture>();

		Transform building = Obj("spreng_objekt", null, Vector3.zero).transform;
		Part("beton_front", building, new Vector3(0, 1.5f, -2), new Vector3(4, 3, 0.5f), false);
		Part("beton_hinten", building, new Vector3(0, 1.5f, 2), new Vector3(4, 3, 0.5f), false);
		Part("C_saeule", building, new Vector3(-1.5f, 1.5f, 0), new Vector3(1, 3, 1), false);
		Part("stahl_traeger", building, new Vector3(-1, 3.25f, 0), new Vector3(6.5f, 0.5f, 0.5f), false);
		Part("holz_dach", building, new Vector3(0, 3.75f, 0), new Vector3(4.5f, 0.5f, 4.5f), false);
		Part("beton_sturz", building, new Vector3(0, 3.25f, -2), new Vector3(4, 0.5f, 0.5f), false);
		// A thin post by the barrier carries a slab that reaches over it; both too small to weigh.
		Part("beton_pfosten", building, new Vector3(-3.2f, 1.45f, 1.65f), new Vector3(0.3f, 2.9f, 0.3f), false);
		Part("beton_platte", building, new Vector3(-3.2f, 3.05f, 1.15f), new Vector3(0.3f, 0.3f, 1.3f), false);

		Transform joints = Obj("joints", null, Vector3.zero).transform;
		Part("joint", joints, new Vector3(-1.5f, 2.9f, -1.5f), new Vector3(0.2f, 0.2f, 0.2f), true).AddComponent<Rigidbody>();

		Transform portals = Obj("portale", null, Vector3.zero).transform;
		Marker("Start", portals, new Vector3(0, 0, -12), 180);
		Marker("Seite", portals, new Vector3(12, 0, 0), 90);
		Transform cameras = Obj("kameras", null, Vector3.zero).transform;
		Marker("1", cameras, new Vector3(-10, 0, -10), 45);
		Marker("2", cameras, new Vector3(10, 0, -10), -45);
		Marker("3", cameras, new Vector3(0, 0, 10), 180);

		Part("zielflaeche", null, new Vector3(0, 0.01f, 0), new Vector3(12, 0.02f, 12), false);
		// The barrier's collider reaches 50 up from its origin in its own scale, here 1 above ground.
		Part("sperre1", null, new Vector3(-3.2f, 0, 0), new Vector3(0.4f, 50, 2), false).transform.localScale = new Vector3(1, 0.02f, 1);
		// The water reaches just above the ground at the building and fills the basin beside it.
		Part("Daylight Water", null, new Vector3(-7, -0.95f, 0), new Vector3(26, 2.1f, 12), true).collider.isTrigger = true;
		Part("laterne", Obj("szene_objekte", null, Vector3.zero).transform, new Vector3(6, 1.5f, -6), new Vector3(0.3f, 3, 0.3f), false);
	}

	/// <summary>The components that no game level holds, each with the objects it looks up.</summary>
	static void Werkstatt()
	{
		new GameObject("_MAIN");

		Transform scaffold = Obj("geruest", null, Vector3.zero).transform;
		Part("b_fuss", scaffold, new Vector3(1, -0.25f, 1), new Vector3(3, 0.5f, 3), false);
		int n = 0;
		for (int x = 0; x <= 2; x += 2)
			for (int z = 0; z <= 2; z += 2)
			{
				Part("b" + (x + z / 2 + 1), scaffold, new Vector3(x, 2, z), new Vector3(0.2f, 4, 0.2f), false);
				for (int y = 1; y <= 4; y++) Part("joint" + ++n, scaffold, new Vector3(x, y, z), new Vector3(0.1f, 0.1f, 0.1f), false);
			}
		Obj("bumm", null, new Vector3(1, 1, 1)).AddComponent<BummScript>();

		Transform parts = Obj("spreng_objekt", null, new Vector3(10, 0, 0)).transform;
		Part("Box1", parts, new Vector3(10, 0.5f, 0), Vector3.one, false);
		Part("Box2", parts, new Vector3(11, 0.5f, 0), Vector3.one, false);
		Part("Cyl1", parts, new Vector3(12, 1, 0), new Vector3(0.5f, 2, 0.5f), false);
		Part("stoss", parts, new Vector3(13, 1.5f, 0), Vector3.one, true).AddComponent<Rigidbody>().gameObject.AddComponent<StossScript>();
		Part("Boden", null, new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60), true);
		GameObject points = Obj("punkte", null, Vector3.zero);
		points.AddComponent<SaveLoadPunkteScript>();
		points.AddComponent<VorbereitenScript>();

		Obj("bewegung", null, new Vector3(-10, 0, 0)).AddComponent<BewegungScript>();
		GameObject wave = Obj("welle", null, new Vector3(0, 0, 20));
		wave.AddComponent<MeshRenderer>();
		wave.AddComponent<SphereCollider>();
		wave.AddComponent<ExplosionWaveScript>();
		Obj("wackel", null, new Vector3(0, 5, -10)).AddComponent<SmoothRandomPosition>();
		GameObject dust = Obj("staubwolke", null, new Vector3(5, 0, 5));
		dust.AddComponent<ParticleEmitter>().emit = false;
		dust.AddComponent<ParticleAnimator>();
		dust.AddComponent<StaubwolkeScript>();
		GameObject dof = Obj("dof", null, Vector3.zero);
		dof.AddComponent<DepthOfFieldEffect>();
		dof.AddComponent<DOFGui>();
		GameObject dent = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		dent.name = "destructable";
		UnityEngine.Object.DestroyImmediate(dent.collider);
		dent.AddComponent<MeshCollider>().sharedMesh = dent.GetComponent<MeshFilter>().mesh;
		dent.AddComponent<destructable>();
	}
}
