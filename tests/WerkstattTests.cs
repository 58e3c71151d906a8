/*
 * Covers the workshop level werkstatt and the demo end screen: hinged scaffolding blown apart with
 * Z, counting and resetting moved parts, physics setup for new parts, moving and wobbling objects,
 * the dust cloud, the focal readout and mesh denting. Hit is the plain argument passed to
 * Destruct.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WerkstattTests : Play
{
	/// <summary>The caller's argument to Destruct: read late-bound by its public names.</summary>
	public class Hit { public float impactRange = 0.3f, force = 0.1f; public Vector3 hitPos = new Vector3(0, 0.5f, 0); }

	static Vector3 At(string name) => GameObject.Find(name).transform.position;

	[Fact]
	public void DemoEndShowsTheImageOpensTheLinkAndQuits()
	{
		PlayerPrefs.SetString("language", "deutsch");
		Start("_splashende");
		Assert.True(Shows("<_deutsch/demo_endscreen>"));
		SplashEndeScript end = Script<SplashEndeScript>("_MAIN");
		// Klang makes a source only once per sound: a second call for bumm returns null while
		// sound_bumm stays in the scene.
		Assert.NotNull(end.Klang("bumm", false));
		Assert.Null(end.Klang("bumm", false));
		Assert.NotNull(GameObject.Find("sound_bumm"));
		Driver.Click(300, 420);
		Assert.Contains("Application.OpenURL http://", Log);
		Assert.False(Driver.HasQuit);
		Driver.Click(620, 460);
		Assert.True(Driver.HasQuit);
	}

	[Fact]
	public void ScaffoldIsHingedToTheMarkersAndZBlowsTheNearOnesAway()
	{
		Start("werkstatt");
		Assert.All(Enumerable.Range(1, 16), i => Assert.False(GameObject.Find("joint" + i).renderer.enabled));
		GameObject b1 = GameObject.Find("b1");
		Assert.True(b1.rigidbody.isKinematic);
		Assert.NotNull(b1.collider);
		Assert.Equal(new[] { "joint1", "joint2", "joint3", "joint4" },
			b1.GetComponents(typeof(HingeJoint)).Select(j => ((HingeJoint)j).connectedBody.name));
		Driver.Press("z");
		Driver.Frame();
		// Z removes joint1 but keeps joint4, and frees b1 to move upward while b_fuss stays
		// kinematic.
		Assert.Null(GameObject.Find("joint1"));
		Assert.NotNull(GameObject.Find("joint4"));
		Assert.False(b1.rigidbody.isKinematic);
		Assert.True(b1.rigidbody.velocity.y > 0);
		Assert.True(GameObject.Find("b_fuss").rigidbody.isKinematic);
	}

	[Fact]
	public void PLogsTheShareOfMovedPartsAndRPutsThemBack()
	{
		Start("werkstatt", 1);
		Driver.Key("p");
		// After one second one of the four parts has moved: 1 / 4 = 25%.
		Assert.Contains("Bewegte Teile 1 von 4 = 25%", Log);
		Driver.Key("r");
		Assert.Equal(new Vector3(13, 1.5f, 0), At("stoss"));

		Transform parts = GameObject.Find("spreng_objekt").transform;
		GameObject first = new GameObject("teil"), second = new GameObject("teil");
		first.transform.parent = second.transform.parent = parts;
		second.transform.position = new Vector3(14, 0, 0);
		// Positions are taken when the component is added: second is at (14, 0, 0) then, so
		// Reset_Objekte puts it back there after it is moved to zero.
		SaveLoadPunkteScript points = GameObject.Find("punkte").AddComponent<SaveLoadPunkteScript>();
		second.transform.position = Vector3.zero;
		points.Reset_Objekte();
		Assert.Equal(new Vector3(14, 0, 0), second.transform.position);
	}

	[Fact]
	public void BoxAndCylinderPartsGetStonePhysicsAndTheExplosionScript()
	{
		Start("werkstatt");
		Assert.All(new[] { "Box1", "Box2", "Cyl1" }, name =>
		{
			GameObject part = GameObject.Find(name);
			Assert.NotNull(part.rigidbody);
			Assert.Equal("Stone Material", ((BoxCollider)part.collider).material.name);
			Assert.NotNull(part.GetComponent<ExplosionScript>());
		});
		Assert.Null(GameObject.Find("spreng_objekt").rigidbody);

		Transform parts = GameObject.Find("spreng_objekt").transform;
		new GameObject("ab").transform.parent = parts;
		GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
		box.name = "Box3";
		box.transform.parent = parts;
		// Make_Physics gives the new cube part its ExplosionScript and gets past the empty ab
		// child.
		Script<VorbereitenScript>("punkte").Make_Physics(parts);
		Assert.NotNull(box.GetComponent<ExplosionScript>());
	}

	[Fact]
	public void MovingPushedWaveAndWobblingObjects()
	{
		Start("werkstatt", 1);
		Transform wave = GameObject.Find("welle").transform;
		Assert.InRange(wave.localScale.x, 4.9f, 5.1f);
		// The collider radius follows the scale, so a scale of 5 gives a radius of 1.25.
		Assert.Equal(wave.localScale.x / 4, ((SphereCollider)wave.collider).radius, 4);
		Assert.InRange(At("stoss").z, 8f, 10f);
		Assert.Equal(At("wackel"), new Vector3(0, 5, -10) + SmoothRandom.GetVector3(1));
		Driver.Press("up");
		Driver.Run(1);
		Driver.Lift("up");
		Driver.Press("right");
		Driver.Run(0.9f);
		Driver.Lift("right");
		Driver.Frame();
		Assert.True(Vector3.Distance(new Vector3(-10, 0, 10), At("bewegung")) < 0.01f);
		Assert.Equal(90f, GameObject.Find("bewegung").transform.eulerAngles.y, 1);
		// The wave shrinks to at most 0.11 and stays there.
		Assert.InRange(wave.localScale.x, 0f, 0.11f);
		float end = wave.localScale.x;
		Driver.Run(1);
		Assert.Equal(end, wave.localScale.x);
	}

	[Fact]
	public void DustCloudEmitsForTwoSecondsOnItsSource()
	{
		Start("werkstatt");
		StaubwolkeScript dust = Script<StaubwolkeScript>("staubwolke");
		GameObject src = GameObject.Find("Box1");
		dust.Init_Staubwolke(src, 3f);
		ParticleEmitter emitter = dust.GetComponent<ParticleEmitter>();
		Assert.True(emitter.emit);
		Assert.Equal(3f, dust.GetComponent<ParticleAnimator>().sizeGrow);
		Assert.Equal(src.transform, dust.transform.parent);
		Driver.Run(1.9f);
		Assert.True(emitter.emit);
		Driver.Run(0.2f);
		Assert.False(emitter.emit);
	}

	[Fact]
	public void FocalValuesShownAndChangedWithinTheirBounds()
	{
		Start("werkstatt");
		Assert.True(Shows("Focal distance (1/2 to change): 5.0"));
		Driver.Press("2");
		Driver.Press("3");
		Driver.Run(1);
		// Holding 2 and 3 moves the distance from 5.0 to 10.0 in one second; it stops at 15.0, and
		// the range stops at 1.0.
		Assert.True(Shows("Focal distance (1/2 to change): 10.0"));
		Assert.True(Shows("Focal range (3/4 to change): 5.0"));
		Driver.Run(10);
		Assert.True(Shows("Focal distance (1/2 to change): 15.0"));
		Assert.True(Shows("Focal range (3/4 to change): 1.0"));
	}

	[Fact]
	public void DestructDentsTheMeshAroundTheHitPoint()
	{
		Start("werkstatt");
		GameObject ball = GameObject.Find("destructable");
		ball.GetComponent<destructable>().Destruct(new Hit());
		Mesh mesh = ball.GetComponent<MeshFilter>().mesh;
		// Worked numbers: with hitPos y 0.5 and force 0.1, vertex 0 ends at 0.4 while the lowest
		// vertex stays at -0.5, and the collider uses the dented mesh.
		Assert.Equal(0.4f, mesh.vertices[0].y, 4);
		Assert.Equal(-0.5f, mesh.vertices.Min(v => v.y), 4);
		Assert.Same(mesh, ball.GetComponent<MeshCollider>().sharedMesh);
		Assert.InRange(ball.collider.bounds.max.y, 0.4f, 0.45f);
	}
}
