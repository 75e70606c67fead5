/*
 * Tests the cutscene actions and the per-frame effect components by building scenes in this
 * process, stepping the engine frame by frame, and checking game mode, cameras, objects and the
 * captured console log. Log wraps each test body so that its output can be searched afterwards.
 * Fresh resets the static game state that scenes read on load. Level uses Fresh, then builds the
 * level with the test's own objects and lets loading settle. Until advances frames until a
 * condition holds or a time budget runs out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CutsceneTests
{
	// Captures the game's log while the action runs, with settings kept in a home of its own.
	static string Log(Action a) {
		// Console.Out and HOME are saved before anything changes, so the finally block can restore
		// both even when the action throws; the Play is disposed only after they are restored.
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		string home = Environment.GetEnvironmentVariable("HOME");
		using (Play play = new Play()) {
			Environment.SetEnvironmentVariable("HOME", play.Home);
			Console.SetOut(w);
			try { a(); }
			finally {
				Console.SetOut(old);
				Environment.SetEnvironmentVariable("HOME", home);
			}
		}
		// The writer keeps its text after Console is switched back, so it is read once the Play
		// has been disposed.
		return w.ToString();
	}

	/// <summary>
	/// Clears the static state a previous test may have left: no game properties, an empty save, no
	/// load in progress, and in-game mode; both level-building paths call this before building a
	/// scene.
	/// </summary>
	static void Fresh() {
		Game.props = null;
		SaveGame.current = new SaveGame();
		SaveGame.isLoading = false;
		Game.mode = Game.Mode.InGame;
	}

	// Runs frames until the condition holds (at most the given seconds); true if it held.
	static bool Until(Func<bool> done, float seconds) {
		// The condition is checked before each frame, so one that already holds costs no frames.
		// The last check after the loop covers the state left by the final frame.
		for (float t = 0; t < seconds; t += Engine.FrameStep) {
			if (done()) return true;
			Engine.Frame();
		}
		return done();
	}

	// The host's level with the GUI scene it imports, plus the objects the test adds.
	static void Level(Action extra) {
		Fresh();
		// The village scene is registered under the name the cutscene's continueToLevel uses, so
		// the cutscene can load it when it ends.
		Engine.RegisterScene(GuiScene.Name, GuiScene.Build);
		Engine.RegisterScene("02-Village", LevelScene.Build);
		// The extra objects are added inside the same build, so they exist when the level's
		// scripts first run.
		Play.Scene(() => {
			LevelScene.Build();
			extra();
		});
		// Two seconds of frames let the level and its GUI finish loading; the assertion confirms
		// that loading has ended before the test drives anything.
		Engine.Run(2);
		Assert.False(SaveGame.isLoading);
	}

	/// <summary>
	/// Adds a source that does not start by itself and gives it a generated clip of the given
	/// length, named after the object; callers set playOnAwake again when they want the sound
	/// running from the start.
	/// </summary>
	static AudioSource Sound(GameObject go, float seconds) {
		AudioSource s = go.AddComponent<AudioSource>();
		s.playOnAwake = false;
		s.clip = Ui.Clip(go.name, seconds);
		return s;
	}

	[Fact]
	public void CutsceneWithEveryActionRunsInOrderInCinematicModeThenLoadsTheLevel() {
		Cutscene cs = null;
		GameObject slide = null, still = null, mover = null, target = null, door = null;
		// The order in which the actions are expected to start, matching the order in which their
		// components are added below; it is checked against the log after the run.
		string[] kinds = { "CA_Wait", "CA_PlaySound", "CA_ShowHide", "CA_CharacterWalk", "CA_SwitchCam", "CA_ZoomCam",
			"CA_SyncPosition", "CA_SyncRotation", "CA_AddMail", "CA_Chaptermark", "CA_PlayAnimation", "CA_HelloWorld" };
		string log = Log(() => {
			Level(() => {
				GameObject go = Ui.Obj("Intro");
				cs = go.AddComponent<Cutscene>();
				cs.continueToLevel = "02-Village";
				// The test expects the cutscene to run its actions in the order the components are
				// added, starting with a 0.5 second wait and then a 0.5 second sound that the
				// cutscene waits for.
				go.AddComponent<CA_Wait>().seconds = 0.5f;
				CA_PlaySound ps = go.AddComponent<CA_PlaySound>();
				ps.source = Sound(go, 0.5f);
				ps.wait = true;
				slide = Ui.Canvas("Slide");
				slide.AddComponent<CanvasGroup>();
				// The first slide fades in over 0.2 s, stays for 0.3 s and fades out over 0.2 s;
				// the second slide has hideAfterTime off, so it is expected to stay visible.
				CA_ShowHide.Slide s = new CA_ShowHide.Slide { target = slide, duration = 0.3f, fade2DInTime = 0.2f, fade2DOutTime = 0.2f };
				still = Ui.Obj("Still");
				still.AddComponent<Image>();
				CA_ShowHide sh = go.AddComponent<CA_ShowHide>();
				sh.slides.Add(s);
				sh.slides.Add(new CA_ShowHide.Slide { target = still, duration = 0.1f, hideAfterTime = false, fade2DInTime = 0.2f });
				GameObject glade = Ui.Obj("Glade");
				glade.transform.position = new Vector3(2, 0, 0);
				GameObject spot = Ui.Obj("GladeSpot", glade.transform);
				spot.transform.localPosition = new Vector3(0, 0, 0.5f);
				go.AddComponent<CA_CharacterWalk>().targetPosition = spot.transform;
				go.AddComponent<CA_SwitchCam>().targetCamera = GameObject.Find("Camera2").GetComponent<Camera>();
				GameObject zoom = Ui.Obj("ZoomCamera");
				Camera zc = zoom.AddComponent<Camera>();
				zc.enabled = false;
				go.AddComponent<CA_ZoomCam>().zoomCam = zoom.AddComponent<ZoomCam>();
				mover = Ui.Obj("Raft");
				target = Ui.Obj("Shore");
				target.transform.position = new Vector3(3, 0, 4);
				target.transform.eulerAngles = new Vector3(0, 90, 0);
				// Both sync actions move the raft onto the shore over 0.5 s each, so the raft
				// should end at (3, 0, 4) with a yaw of 90.
				CA_SyncPosition sp = go.AddComponent<CA_SyncPosition>();
				sp.movingObject = mover;
				sp.templateObject = target;
				sp.animTime = 0.5f;
				CA_SyncRotation sr = go.AddComponent<CA_SyncRotation>();
				sr.movingObject = mover;
				sr.templateObject = target;
				sr.animTime = 0.5f;
				go.AddComponent<CA_AddMail>().mail = new Mail("info", string.Empty, "level.chest");
				go.AddComponent<CA_Chaptermark>().id = "c1";
				door = Ui.Obj("Door");
				Animator anim = door.AddComponent<Animator>();
				// The door starts in its default "closed" state; the action should switch it to
				// "open".
				anim.AddState("closed", 1, true);
				anim.AddState("open", 0.5f);
				CA_PlayAnimation pa = go.AddComponent<CA_PlayAnimation>();
				pa.animator = anim;
				pa.aniName = "open";
				go.AddComponent<CA_HelloWorld>().message = "Hello cutscene";
			});
			// Both slides are expected to start hidden, before the cutscene shows them.
			Assert.False(slide.activeSelf);
			Assert.False(still.activeSelf);
			cs.play();
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			// The slide becomes active only after the wait and the sound, about one second, so the
			// 3 second budget leaves room.
			Assert.True(Until(() => cs.currentAction is CA_ShowHide && slide.activeSelf, 3));
			Engine.Run(0.1f);
			// At 0.1 s into the 0.2 s fade the alpha should be about halfway; the wide range
			// allows for frame steps.
			Assert.InRange(slide.GetComponent<CanvasGroup>().alpha, 0.2f, 0.8f);
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			Assert.True(Until(() => cs.currentAction is CA_ZoomCam, 5));
			// While zooming, the mode is InGameZoom and the zoom camera is the main one; Space
			// ends the zoom.
			Assert.Equal(Game.Mode.InGameZoom, Game.mode);
			Assert.Equal("ZoomCamera", Camera.main.name);
			Engine.Run(0.2f);
			Input.PressKey(KeyCode.Space);
			// Once the mail action runs, the walk, camera switch and sync actions have already
			// finished. So the test checks the dialog mode, Camera2 as main again after the zoom,
			// the first slide hidden after its fade-out, the second still at full alpha, and the
			// final positions.
			Assert.True(Until(() => cs.currentAction is CA_AddMail && GameObject.Find("DialogRendererPanel") != null, 5));
			Assert.Equal(Game.Mode.Dialog, Game.mode);
			Assert.Equal("Camera2", Camera.main.name);
			Assert.False(slide.activeSelf);
			Assert.True(still.activeSelf);
			Assert.Equal(1f, still.GetComponent<Image>().color.a);
			Assert.Equal(new Vector3(2, 0, 0.5f), Character.player.transform.position);
			Assert.Equal(new Vector3(3, 0, 4), mover.transform.position);
			Assert.Equal(90f, mover.transform.eulerAngles.y, 3);
			Engine.Run(0.5f);
			// Space confirms the mail; the animation and hello actions then run, and the cutscene
			// hands control back in InGame mode before loading the village.
			Input.PressKey(KeyCode.Space);
			Assert.True(Until(() => cs.finished, 5));
			Assert.True(door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));
			Assert.Equal(Game.Mode.InGame, Game.mode);
			Assert.True(Until(() => SceneManager.GetActiveScene().name == "02-Village", 3));
		});
		// Each search starts at the previous match, so every kind must appear at or after the one
		// before it; the texts differ, so no two can match at the same index.
		int at = 0;
		foreach (string k in kinds) {
			int i = log.IndexOf("Start CutsceneAction " + k + "\n", at);
			Assert.True(i >= 0, k + " did not start in order:\n" + log);
			at = i;
		}
		Assert.Contains("Hello cutscene", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void ActionsWaitForFaderAudioPositionSoundMailAndAnimationThenRestoreTheMode() {
		// This test builds a bare scene with no GUI and no target level, so the cutscene should
		// not change scenes when it ends.
		Fresh();
		Cutscene cs = null;
		AudioSource music = null, voice = null;
		Animation legacy = null;
		CA_AddMail am = null;
		CA_Wait w2 = null;
		string log = Log(() => {
			Play.Scene(() => {
				GameObject go = Ui.Obj("Scene");
				cs = go.AddComponent<Cutscene>();
				music = Sound(Ui.Obj("Music"), 5);
				// The music starts by itself, so the later stopAllAudio sound can be seen
				// silencing it.
				music.playOnAwake = true;
				voice = Sound(Ui.Obj("Voice"), 1);
				CA_Wait w = go.AddComponent<CA_Wait>();
				w.seconds = 0.2f;
				w.waitForScreenFader = true;
				CA_PlaySound p = go.AddComponent<CA_PlaySound>();
				p.source = voice;
				p.stopAllAudio = true;
				w2 = go.AddComponent<CA_Wait>();
				w2.seconds = 0;
				w2.waitForAudioPosClip = voice;
				// Audio positions are counted in samples, so at 44100 samples per second this is
				// 22050, half a second into the voice clip.
				w2.waitForAudioPos = 0.5f * 44100;
				p = go.AddComponent<CA_PlaySound>();
				p.source = voice;
				p.wait = true;
				am = go.AddComponent<CA_AddMail>();
				am.mail = new Mail("info", string.Empty, "level.chest");
				legacy = Ui.Obj("Lever").AddComponent<Animation>();
				legacy.AddClip("pull", 0.4f);
				go.AddComponent<CA_PlayAnimation>().animat = legacy;
				// An animation action with neither target set is expected to finish without
				// throwing.
				go.AddComponent<CA_PlayAnimation>();
			});
			Engine.Frame();
			Assert.True(music.isPlaying);
			// The mode is set by hand before play, so the end of the test can check that the
			// cutscene restores the mode it found.
			Game.mode = Game.Mode.MetaMenu;
			// The screen fade lasts one second, so the first wait is expected to take about 1 s
			// instead of its own 0.2 s.
			ScreenFader.fadeToTransparent(null, 1);
			float t0 = Time.time;
			cs.play();
			// The wait outlasts its 0.2 seconds while the screen fades; the sound that does not wait
			// ends at once, having stopped all other audio.
			Assert.True(Until(() => cs.currentAction == w2, 2));
			Assert.InRange(Time.time - t0, 0.95f, 1.1f);
			Assert.False(music.isPlaying);
			Assert.True(voice.isPlaying);
			float t1 = Time.time;
			// The second wait holds until the voice is 0.5 s in (0.45 to 0.6 s); the next sound
			// then waits out its whole 1 s clip.
			Assert.True(Until(() => cs.currentAction is CA_PlaySound, 2));
			Assert.InRange(Time.time - t1, 0.45f, 0.6f);
			t1 = Time.time;
			Assert.True(Until(() => cs.currentAction == am, 2));
			Assert.InRange(Time.time - t1, 0.95f, 1.1f);
			// The mail action holds the cutscene in Cinematic mode until the mail is marked read,
			// however long that takes.
			Engine.Run(0.5f);
			Assert.Equal(am, cs.currentAction);
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			SaveGame.current.peekNextMail().read = true;
			// The lever's 0.4 s clip starts within 0.1 s of the read and has ended by the time the
			// cutscene finishes.
			Assert.True(Until(() => legacy.isPlaying, 0.1f));
			Assert.True(Until(() => cs.finished, 1));
			Assert.False(legacy.isPlaying);
			Assert.False(am.mail.read);
			Assert.Equal(Game.Mode.MetaMenu, Game.mode);
			// No continueToLevel was set, so the active scene is still the unnamed one the test
			// built.
			Assert.Equal("", SceneManager.GetActiveScene().name);
		});
		Assert.DoesNotContain("Exception", log);
	}

	// The animator's parameter value; the stand-in has no getter the scripts call.
	static float Param(Animator a, string name) {
		// Reads the private field "pb" and then its public "values" dictionary through reflection;
		// a parameter that was never written gives NaN, which fails any range check.
		object pb = typeof(Animator).GetField("pb", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(a);
		Dictionary<string, float> values = (Dictionary<string, float>)pb.GetType().GetField("values").GetValue(pb);
		return values.ContainsKey(name) ? values[name] : float.NaN;
	}

	[Fact]
	public void EffectsRunEachFrameAndChangeWhatTheyDrive() {
		Light light = null, cloudLight = null;
		Image gui = null;
		MeshRenderer uv = null;
		GameObject board = null, fly = null, cocoonParent = null, list = null, bar = null;
		Material glitter = null;
		ParticleSystem ps = null;
		DeathCloud cloud = null;
		AudioSource steps = null, voice = null;
		Animator talker = null;
		// A flat curve at 0.5 makes the flicker output a fixed value the test can compare exactly.
		AnimationCurve half = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 0.5f));
		string log = Log(() => {
			Level(() => {
				light = Ui.Obj("Lamp").AddComponent<Light>();
				light.gameObject.AddComponent<FlickerLight>().colorCurve = half;
				gui = Ui.Obj("Glow", null, typeof(RectTransform)).AddComponent<Image>();
				gui.gameObject.AddComponent<FlickerGUI>().colorCurve = half;
				uv = Ui.Obj("Water").AddComponent<MeshRenderer>();
				uv.material = new Material(Shader.Find("Standard"));
				uv.gameObject.AddComponent<UVAnimation>();
				board = Ui.Obj("Board");
				board.AddComponent<Billboard>();
				fly = Ui.Obj("Butterfly");
				fly.AddComponent<Butterfly>().flapCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.2f), new Keyframe(1, 1));
				cocoonParent = Ui.Obj("CocoonRope");
				GameObject cocoon = Ui.Obj("Cocoon", cocoonParent.transform);
				cocoon.AddComponent<MeshRenderer>().materials = new Material[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Glitter")) };
				cocoon.AddComponent<UVAnimation>();
				cocoon.AddComponent<Cocoon>();
				GameObject dc = Ui.Obj("Cloud");
				ps = dc.AddComponent<ParticleSystem>();
				ps.SetParticles(new ParticleSystem.Particle[] { new ParticleSystem.Particle { startLifetime = 2, lifetime = 2, startColor = Color.white } }, 1);
				cloud = dc.AddComponent<DeathCloud>();
				cloud.colors = new Color[] { Color.red };
				cloud.currentGradient = new Gradient();
				cloud.lightCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(2, 0));
				cloudLight = Ui.Obj("CloudLight", dc.transform).AddComponent<Light>();
				steps = Sound(GameObject.Find("Player"), 1);
				steps.loop = true;
				GameObject.Find("Player").AddComponent<CharacterFX>().WalkSound = steps;
				voice = Sound(Ui.Obj("Voice"), 5);
				talker = Ui.Obj("Talker").AddComponent<Animator>();
				talker.AddState("idle", 1, true);
				talker.AddState("talk", 1);
				talker.AddTransition("talk", "idle");
				talker.AddParameter("Random", AnimatorControllerParameterType.Float);
				talker.AddParameter("TalkRandomizer", AnimatorControllerParameterType.Int);
				talker.AddBehaviour("idle", new AnimationRandomizer { min = 2, max = 3 });
				talker.AddBehaviour("talk", new TalkRandomizer());
				talker.AddBehaviour("talk", new AnimStateAudio { audioSourceName = "Voice" });
				// The inactive 99-high child should be skipped: with A 30 high and B 20 high, B is
				// expected at y = -40 and the list height at 70.
				list = Ui.Rect("List", null, 0, 0, 100, 0);
				list.AddComponent<ListLayout>();
				Ui.Rect("A", list.transform, 0, 50, 100, 30);
				Ui.Rect("Hidden", list.transform, 0, 50, 100, 99).SetActive(false);
				Ui.Rect("B", list.transform, 0, 50, 100, 20);
				bar = Ui.Rect("Bar", null, 0, 0, 200, 20);
				bar.AddComponent<Progressbar>();
				Ui.Rect("Fill", bar.transform, 0, 0, 200, 20);
				bar.GetComponent<Progressbar>().label = Ui.Label("Step", bar.transform, 0, 0, "");
			});
			Engine.Run(0.3f);
			// After 0.3 s, the flat curve has set the light's red and the image's alpha to 0.5.
			Assert.Equal(0.5f, light.color.r, 3);
			Assert.Equal(0.5f, gui.color.a, 3);
			Assert.NotEqual(Vector2.zero, uv.material.mainTextureOffset);
			Assert.Equal(new Vector3(0, 0, -1), board.transform.forward);
			// The flap curve dips to 0.2 at its midpoint, so the scale should be somewhere below 1
			// while flapping.
			Assert.InRange(fly.transform.localScale.x, 0.2f, 0.99f);
			Quaternion sway = cocoonParent.transform.rotation;
			glitter = cocoonParent.GetComponentInChildren<MeshRenderer>().materials[1];
			Assert.Equal(1f, glitter.GetColor("_TintColor").a);
			Assert.NotEqual(Vector2.zero, glitter.mainTextureOffset);
			// With the Zombie disabled, the rope is expected to keep swaying while the glitter's
			// tint alpha drops from 1 to 0.
			GameObject.Find("Zombie").SetActive(false);
			Engine.Run(0.3f);
			Assert.NotEqual(sway, cocoonParent.transform.rotation);
			Assert.Equal(0f, glitter.GetColor("_TintColor").a);
			Assert.Equal(0f, cloudLight.intensity);
			// The light curve falls from 1 at time 0 to 0 at time 2, so after 0.6 s the intensity
			// should be near 0.7, inside 0.5 to 0.9, and coloured red from the cloud's single
			// colour.
			cloud.play();
			Engine.Run(0.6f);
			Assert.True(ps.isPlaying);
			Assert.Equal(Color.red, cloudLight.color);
			Assert.InRange(cloudLight.intensity, 0.5f, 0.9f);
			ParticleSystem.Particle[] parts = new ParticleSystem.Particle[1];
			Assert.Equal(1, ps.GetParticles(parts));
			Assert.True(parts[0].startColor.g < 255);
			// The idle state's randomizer should already have written a value between its min of 2
			// and max of 3.
			Assert.InRange(Param(talker, "Random"), 2, 3);
			// Entering "talk" should start the source named Voice; after the 1 s talk state passes
			// back to idle, the voice is expected to stop.
			talker.Play("talk");
			Assert.True(voice.isPlaying);
			Assert.InRange(Param(talker, "TalkRandomizer"), 0, 1);
			Engine.Run(1.1f);
			Assert.False(voice.isPlaying);
			// Walking should start the looped step sound, and arriving should stop it again.
			Character.player.goToPosition(new Vector3(-2.5f, 0, -2));
			Assert.True(Until(() => steps.isPlaying, 1));
			Assert.True(Until(() => !steps.isPlaying, 5));
			Assert.Equal(-40f, list.transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition.y);
			Assert.Equal(70f, list.GetComponent<RectTransform>().sizeDelta.y);
			// One of four steps gives a fill of 200 × 1/4 = 50 while the bar keeps its 200 width;
			// a total of zero is expected to show a full bar.
			bar.GetComponent<Progressbar>().setProgress(1, 4, "step");
			Assert.Equal(50f, bar.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x);
			Assert.Equal(200f, bar.GetComponent<RectTransform>().sizeDelta.x);
			Assert.Equal("step", bar.GetComponentInChildren<Text>().text);
			bar.GetComponent<Progressbar>().setProgress(0, 0);
			Assert.Equal(200f, bar.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x);
		});
		Assert.DoesNotContain("Exception", log);
	}
}
