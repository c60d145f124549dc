/*
 * Checks the game's animated visuals by driving a Run and reading back transforms, materials and
 * the text that "show" returns. The visuals covered are sprite-sheet offsets, a two-image exit,
 * the scrolling menu backdrop, emitter switching, a threaded particle mesh, hover spins, bobbing
 * pick-ups, ghost shaders, the sky, impacts and the boss guards. Each test first loads a title or
 * level, then advances by frames or seconds before comparing snapshots. Offset reduces a "show"
 * dump to its texture offset so two moments can be compared as plain strings.
 */
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class EffectTests
{
	static Transform Find(string name) { return Engine.find(name).transform; }
	/// <summary>
	/// Group 1 is the parenthesised vector after "_MainTex offset", such as "(0.0, 0.8)"; if the
	/// pattern is absent the result is an empty string, so two snapshots of a missing object would
	/// compare equal.
	/// </summary>
	static string Offset(Run run, string name) { return Regex.Match(run.Do("show " + name), "_MainTex offset (\\([^)]*\\))").Groups[1].Value; }

	[Fact]
	public void TheTeleporterSpriteSheetStepsThroughItsCells()
	{
		Run run = new Run().Level(1, 4, true);
		string shown = run.Do("show W1B19(Clone)");
		Assert.Contains("_MainTex scale (0.3, 0.3)", shown);
		// The offset is read before any frames pass, giving the first cell of the sheet; five
		// frames later it differs, so the sheet has moved to another cell.
		string first = Offset(run, "W1B19(Clone)");
		run.Do("frames 5");
		Assert.NotEqual(first, Offset(run, "W1B19(Clone)"));
		Assert.EndsWith("0.8)", first);
	}

	[Fact]
	public void TheExitSwapsItsImagesEverySecond()
	{
		Run run = new Run().Level(1, 8, true);
		Material look = Find("W1B14(Clone)").renderer.sharedMaterial;
		string first = look.mainTexture.name;
		// Two one-second steps bring the first texture back, so the exit cycles through exactly
		// two images, one per second.
		run.Do("seconds 1");
		Assert.NotEqual(first, look.mainTexture.name);
		run.Do("seconds 1");
		Assert.Equal(first, look.mainTexture.name);
		Assert.StartsWith("imageList", first);
	}

	[Fact]
	public void TheMenuBackgroundScrollsSideways()
	{
		Run run = new Run().Title();
		string first = Offset(run, "Background");
		run.Do("frames 10");
		string then = Offset(run, "Background");
		Assert.NotEqual(first, then);
		// Only the x part changes: the y part still ends in ", 0.0)", so the scroll is sideways.
		Assert.EndsWith(", 0.0)", then);
	}

	[Fact]
	public void StartEmitSwitchesEveryListedEmitter()
	{
		new Run().Title();
		ParticleController controller = Run.Get<ParticleController>("World1");
		// Argument 0 leaves Particles1 off and 2 turns it on, so the value passed decides the
		// emitter state.
		controller.StartEmit(0);
		Assert.False(Run.Get<ParticleEmitter>("Particles1").emit);
		controller.StartEmit(2);
		Assert.True(Run.Get<ParticleEmitter>("Particles1").emit);
	}

	[Fact]
	public void TheMeshParticleRendererBuildsOneMeshOfItsParticlesOnItsWorker()
	{
		Run run = new Run().Title();
		Application.LoadLevel("credits");
		run.Do("frames 2");
		// The sleep gives the renderer's worker thread time to finish its mesh before the next
		// frame collects it.
		Thread.Sleep(200);
		run.Do("frames 1");
		Mesh mesh = Run.Get<MeshFilter>("confetti").sharedMesh;
		Vector3[] v = mesh.vertices;
		// 24 vertices at four corners per particle quad make six quads, and 12 triangles are two
		// per quad.
		Assert.Equal(24, v.Length);
		Assert.Equal(new Vector3(-0.5f, -0.5f, 0), v[0]);
		// The second quad's four corners average to (2, 1, 0), and its corners 4 and 6 are 0.5·√2
		// ≈ 0.707 apart, which for a square means sides of 0.5.
		Assert.Equal(new Vector3(2, 1, 0), (v[4] + v[5] + v[6] + v[7]) / 4);
		Assert.Equal(0.5f * Mathf.Sqrt(2), Vector3.Distance(v[4], v[6]), 3);
		Assert.Equal(new Vector3(1, 0.5f, 0), mesh.bounds.center);
		Assert.Equal(12, mesh.triangles.Length / 3);
		Mesh bare = new Mesh();
		bare.vertices = v;
		bare.triangles = mesh.triangles;
		// Swapping in a mesh with no UVs makes the next worker build give a mesh whose uv array is
		// empty, which the check below expects.
		Run.Get<MeshParticleRendererMT>("confetti").particleMesh = bare;
		Thread.Sleep(200);
		run.Do("frames 2");
		Assert.Empty(mesh.uv);
		// Escape must take the credits scene back to Menus, and NoErrors then checks the whole run
		// for logged errors.
		run.Do("key Escape\nframes 1");
		Assert.Equal("Menus", Application.loadedLevelName);
		run.NoErrors();
	}

	[Fact]
	public void PickUpsBobTilesSpinOnHoverAndGhostsChangeShader()
	{
		Run run = new Run().Title();
		// Click tap-to-play, pick easy, then hover World1 for 0.6 s, which turns it to 180 degrees
		// and logs the cubeRotating sound; World2 stays at 0 under the same hover.
		run.Do("click 640 400\nseconds 1.2\nmouse DifficultyItemEasy\nseconds 1.2\nmouse World1\nseconds 0.6");
		Assert.Equal(180, Find("World1").eulerAngles.y, 1);
		Assert.Contains("sound cubeRotating", run.log.ToString());
		run.Do("mouse World2\nseconds 0.6");
		Assert.Equal(0, Find("World2").eulerAngles.y, 1);

		run = new Run();
		// The chance is set before Level(4, 1) so it is in force when the level spawns its
		// enemies; the ghost check below needs one.
		Run.Manager.ennemyPopChance = 2;
		run.Level(4, 1);
		Transform pickUp = ((GameObject)Object.Instantiate(Run.Manager.enemyBlock.GetComponent<enemy>().dropList[0], new Vector3(9, 0, 2), Quaternion.identity)).transform;
		// The spawned drop is at y 0.2 after 3.5 s and back at 0 three seconds later, showing an
		// up-and-down bob.
		run.Do("seconds 3.5");
		Assert.Equal(0.2f, pickUp.position.y, 1);
		run.Do("seconds 3");
		Assert.Equal(0, pickUp.position.y, 1);

		GameObject.FindGameObjectWithTag("ball").SendMessage("wait");
		Transform mesh = GameObject.FindGameObjectWithTag("enemy").transform.FindChild("mesh");
		bool ghost = false;
		// Frames are polled one at a time, up to 800, stopping as soon as the enemy mesh material
		// name starts with "unactive".
		for (int i = 0; i < 800 && !ghost; i++)
		{
			run.Do("frames 1");
			ghost = mesh.renderer.sharedMaterial.name.StartsWith("unactive");
		}
		Assert.True(ghost);
	}

	[Fact]
	public void TheSkyFollowsTheCameraImpactsVanishAndGuardsOrbitTheBoss()
	{
		Run run = new Run().Level(1, 1, true);
		GameObject.FindGameObjectWithTag("ball").SendMessage("wait");
		run.Do("frames 1");
		// The sky keeps the camera's x and sits 4 units beyond it on z.
		Assert.Equal(Camera.main.transform.position.x, Find("Sky").position.x, 3);
		Assert.Equal(Camera.main.transform.position.z + 4, Find("Sky").position.z, 3);
		Find("W1B1(Clone)").GetComponent<block>().destroyBlock();
		run.Do("frames 1");
		// Destroying a block leaves an impact1 clone, which is gone within 0.6 s.
		Assert.NotNull(Engine.find("impact1(Clone)"));
		run.Do("seconds 0.6");
		Assert.Null(Engine.find("impact1(Clone)"));

		run = new Run().Boss(3);
		Transform guard = Find("Guard1"), boss = Find("W3Boss(Clone)");
		Vector3 from = guard.position - boss.position;
		run.Do("frames 18");
		Vector3 to = guard.position - boss.position;
		// Same distance to the boss and a dot product of zero mean the guard turned a quarter
		// circle around the boss in 18 frames.
		Assert.Equal(from.magnitude, to.magnitude, 3);
		Assert.Equal(0, Vector3.Dot(from, to), 2);
	}
}
