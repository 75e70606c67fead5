using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CutsceneTests
{
	// Captures the game's log while the action runs.
	static string Log(Action a) {
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { a(); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	static void Fresh() {
		Game.props = null;
		SaveGame.current = new SaveGame();
		SaveGame.isLoading = false;
		Game.mode = Game.Mode.InGame;
	}

	// Runs frames until the condition holds (at most the given seconds); true if it held.
	static bool Until(Func<bool> done, float seconds) {
		for (float t = 0; t < seconds; t += Engine.FrameStep) {
			if (done()) return true;
			Engine.Frame();
		}
		return done();
	}

	static AudioSource Sound(GameObject go, float seconds) {
		AudioSource s = go.AddComponent<AudioSource>();
		s.playOnAwake = false;
		s.clip = Ui.Clip(go.name, seconds);
		return s;
	}

	[Fact]
	public void CutsceneWithEveryActionRunsInOrderInCinematicModeThenLoadsTheLevel() {
		Fresh();
		Engine.RegisterScene(GuiScene.Name, GuiScene.Build);
		Engine.RegisterScene("02-Village", LevelScene.Build);
		Cutscene cs = null;
		GameObject slide = null, mover = null, target = null, door = null;
		string[] kinds = { "CA_Wait", "CA_PlaySound", "CA_ShowHide", "CA_CharacterWalk", "CA_SwitchCam", "CA_ZoomCam",
			"CA_SyncPosition", "CA_SyncRotation", "CA_AddMail", "CA_Chaptermark", "CA_PlayAnimation", "CA_HelloWorld" };
		string log = Log(() => {
			Play.Scene(() => {
				LevelScene.Build();
				GameObject go = Ui.Obj("Intro");
				cs = go.AddComponent<Cutscene>();
				cs.continueToLevel = "02-Village";
				go.AddComponent<CA_Wait>().seconds = 0.5f;
				CA_PlaySound ps = go.AddComponent<CA_PlaySound>();
				ps.source = Sound(go, 0.5f);
				ps.wait = true;
				slide = Ui.Canvas("Slide");
				slide.AddComponent<CanvasGroup>();
				CA_ShowHide.Slide s = new CA_ShowHide.Slide { target = slide, duration = 0.3f, fade2DInTime = 0.2f, fade2DOutTime = 0.2f };
				go.AddComponent<CA_ShowHide>().slides.Add(s);
				go.AddComponent<CA_CharacterWalk>().targetPosition = GameObject.Find("Clearing").transform;
				go.AddComponent<CA_SwitchCam>().targetCamera = GameObject.Find("Camera2").GetComponent<Camera>();
				GameObject zoom = Ui.Obj("ZoomCamera");
				Camera zc = zoom.AddComponent<Camera>();
				zc.enabled = false;
				go.AddComponent<CA_ZoomCam>().zoomCam = zoom.AddComponent<ZoomCam>();
				mover = Ui.Obj("Raft");
				target = Ui.Obj("Shore");
				target.transform.position = new Vector3(3, 0, 4);
				target.transform.eulerAngles = new Vector3(0, 90, 0);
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
				anim.AddState("closed", 1, true);
				anim.AddState("open", 0.5f);
				CA_PlayAnimation pa = go.AddComponent<CA_PlayAnimation>();
				pa.animator = anim;
				pa.aniName = "open";
				go.AddComponent<CA_HelloWorld>().message = "Hello cutscene";
			});
			Engine.Run(2);
			Assert.False(SaveGame.isLoading);
			Assert.False(slide.activeSelf);
			cs.play();
			Assert.Equal(Game.Mode.Cinematic, Game.mode);
			Assert.True(Until(() => cs.currentAction is CA_ShowHide && slide.activeSelf, 3));
			Assert.True(Until(() => cs.currentAction is CA_ZoomCam, 5));
			Assert.Equal(Game.Mode.InGameZoom, Game.mode);
			Assert.Equal("ZoomCamera", Camera.main.name);
			Engine.Run(0.2f);
			Input.PressKey(KeyCode.Space);
			Assert.True(Until(() => cs.currentAction is CA_AddMail && GameObject.Find("DialogRendererPanel") != null, 5));
			Assert.Equal(Game.Mode.Dialog, Game.mode);
			Assert.Equal("Camera2", Camera.main.name);
			Assert.Equal(new Vector3(3, 0, 4), mover.transform.position);
			Assert.Equal(90f, mover.transform.eulerAngles.y, 3);
			Engine.Run(0.5f);
			Input.PressKey(KeyCode.Space);
			Assert.True(Until(() => cs.finished, 5));
			Assert.True(door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));
			Assert.Equal(Game.Mode.InGame, Game.mode);
			Assert.True(Until(() => SceneManager.GetActiveScene().name == "02-Village", 3));
		});
		int at = 0;
		foreach (string k in kinds) {
			int i = log.IndexOf("Start CutsceneAction " + k + "\n", at);
			Assert.True(i >= 0, k + " did not start in order:\n" + log);
			at = i;
		}
		Assert.Contains("Hello cutscene", log);
		Assert.DoesNotContain("Exception", log);
	}
}
