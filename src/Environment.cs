/*
 * Drives the game's state changes and per-frame updates, and holds the colour schemes for each
 * skin. Each On* method resets or notifies the character, generator, control, counter, mission,
 * song and screen controllers for one state, often inside a callback after a screen or ad
 * finishes. Each Update* method forwards the frame to character, generator, control and counter,
 * in that order. ReloadIndex builds skinSchemes, UpdateIndexes resolves the store selections into
 * index, and GetScheme and GetSkinIndex combine the two to pick the active colours.
 */
using DG.Tweening;
using QuaroRio.Application;
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using QuaroRio.Platform;
using UnityEngine;

namespace QuaroRio.Application
{
	public class Environment : Entity
	{
		[System.Serializable]
		public struct Audio
		{
			public AudioSource menu;
		}

		/// <summary>
		/// One colour set per plate index; backgroundIndex and platformIndex stay strings and are
		/// parsed only when read, as in GetCurrentPlateIndex.
		/// </summary>
		public struct Scheme
		{
			public Color ball;
			public Color ballEmission;
			public Color collision;
			public Color effect;
			public string backgroundIndex;
			public string platformIndex;
		}

		/// <summary>
		/// The select* fields hold the store's current choices; ball and skin hold what
		/// UpdateIndexes resolved them to, so a random pick appears only in the latter.
		/// </summary>
		public struct Index
		{
			public int selectBall;
			public int selectSkin;

			public int ball;
			public int skin;

			public int selectSong;

			public int song;
		}

		[System.Serializable]
		public struct SkinScheme
		{
			public MeshFilter meshFilter;
			public Scheme[] schemeColors;
		}

		[Header("Environment references")]
		public Node background;
		public Node foreground;
		public Node control;
		public Node parent;

		[Header("Environment audio references")]
		public Audio audio;

		[Header("Environment settings")]
		public SkinScheme[] skinSchemes;

		public Index index;

		/// <summary>
		/// Built-in skin strings, one per skin slot 0..2. Entries are split by '|', and each holds
		/// four comma-separated fields that ReloadIndex reads in order. ReloadIndex reads exactly
		/// three strings, so this array needs at least three entries.
		/// </summary>
		[HideInInspector]
		string[] data = new string[]
		{
			"0,0,ff7e00,ff4100|1,1,fc4e54,82ab06|2,2,9a9a9a,97c000|3,3,fd6c52,466e1e|4,4,fdb656,ffe0d8|5,5,9954fb,fcdd1f|6,6,7254fb,fead02|7,7,7254fb,e37b65|0,8,fd6c52,f0c783|1,9,9a9a9a,ff4100|2,10,ff7e00,ffde9a|3,11,9a9a9a,f52346|4,12,fc5121,fddaa6|5,13,7254fb,f9f1b6|6,14,9a9a9a,fde458|7,15,9a9a9a,fde458|0,16,fd6c52,fdf5e5|1,17,dd5e48,fdf5e5|2,18,9a9a9a,f14b01|3,19,fdb656,d41a3a|4,20,7254fb,eedca3|5,21,fc5121,f0f0d1|6,22,9954fb,c6e252|7,23,9a9a9a,ef9f3a|0,24,9a9a9a,d19745|1,25,9a9a9a,f4aa26|2,26,fc5121,fed26e|3,27,ff6b10,fed26e|4,28,ff7e00,cae3a8|5,29,9a9a9a,f94702",

			"0,0,ff7e00,435b0d|1,1,009eff,4b7e1a|2,2,ff0002,68821d|3,3,cf1e00,f3b169|4,4,ff7e00,7d4025|5,5,7254fb,ede5cc|6,6,7254fb,7d9a2a|7,7,fdb656,9aa350|0,8,cf1e00,cdb051|1,9,ffa729,71371e|2,10,9a9a9a,41170f|3,11,ff680e,e28a96|4,12,7254fb,371701|5,13,fc5121,e0cc9a|6,14,7254fb,e2cdbc|7,15,fdb656,edbb69|0,16,fc5121,461e00|1,17,9a9a9a,915e27|2,18,ffa729,391701|3,19,fd6c52,592b11|4,20,ffa729,f0c796|5,21,ff4a06,5a8322|6,22,ff5106,ab582f|7,23,fdb656,8f2219|0,24,ff5307,e2c0bf|1,25,ffa729,6c1a12|2,26,ff6b10,dee5e4|3,27,9a9a9a,d3c39d|4,28,fdb656,f8e0bb|5,29,fd6c52,9f2b20",

			"0,0,ff7e00,b11b45|1,1,9954fb,be8499|2,2,fd6c52,d67a38|3,3,9a9a9a,dfc694|4,4,ff7e00,cde5ab|5,5,7254fb,f6620a|6,6,9a9a9a,75c73a|7,7,fdb656,79c448|0,8,fd6c52,b5de9c|1,9,7254fb,fdd250"
		};

		int ConvertVersion(string version)
		{
			var strings = version.TrimSplit('.');
			return strings[0].ToInt() * 100 + strings[1].ToInt() * 10 + (strings[2].Length > 2 ? strings[2].Substring(0, 1) : strings[2]).ToInt();
		}

		protected override void OnStart()
		{
		}

		public void ReloadIndex()
		{
			// Three skin slots are rebuilt, so skinSchemes must have at least three elements or
			// the assignment below throws.
			for (var j = 0; j < 3; j++)
			{
				// The remote parameter skin_j is used only when the stored use_skin_config flag is
				// true; otherwise the built-in string is used and every platformIndex is forced to
				// "0".
				var data = QuaroRio.Platform.Firebase.Parameters.GetString("skin_" + j, this.data[j]);
				if (!Storage.GetBool("use_skin_config")) data = this.data[j];
				var strings = data.TrimSplit('|');
				skinSchemes[j].schemeColors = new Scheme[strings.Length];
				for (var i = 0; i < strings.Length; i++)
				{
					// Each entry needs at least four fields or indexing throws; the entry a,b,c,d
					// gives background a, platform b, ball emission c and effect d, with the last
					// two parsed as colours.
					var fields = strings[i].TrimSplit(',');
					var scheme = new Scheme();
					scheme.backgroundIndex = fields[0];
					scheme.platformIndex = fields[1];
					if (!Storage.GetBool("use_skin_config")) scheme.platformIndex = "0";
					scheme.ballEmission = fields[2].ToColor();
					scheme.effect = fields[3].ToColor();
					// Collision and ball colours come from constants, not from the string: slot 1
					// gets one collision colour and the other slots another.
					scheme.collision = (j == 1 ? "FF6C20" : "009EFF").ToColor();
					scheme.ball = "6F6F6F".ToColor();
					skinSchemes[j].schemeColors[i] = scheme;
				}
			}
		}

		public virtual void OnMenu()
		{
			UpdateIndexes();
		}

		public virtual void OnPrepare()
		{
			UpdateIndexes();
		}

		public virtual void OnGame()
		{
			// generator.OnLose first deactivates every generator component; the default branch
			// turns them back on through generator.OnGame, while REVIVE re-enables only the plate
			// component.
			controller.generator.OnLose();
			parent.SetPosition(0, 0, 0);
			controller.cameras.parent.SetPositionY(0);
			controller.controllers.songs.OnGame();
			// When paused, nothing below runs, so only the generator stop and the position resets
			// above take effect.
			if (!controller.IsPause())
			{
				controller.environment.background.Sequence(
					controller.environment.background.Fade(0.5f)
				);

				// REVIVE calls character.OnContinual and skips Reset and UpdateIndexes; any other
				// value of p resets the controller and reinitialises control, counter, mission and
				// generator.
				switch (controller.p)
				{
					default:
						Reset();
						UpdateIndexes();
						controller.control.OnGame();
						controller.counter.OnGame();
						controller.controllers.mission.OnGame();
						controller.generator.OnGame();
						break;
					case Controller.State.REVIVE:
						controller.character.OnContinual();
						controller.generator.components.plate.active = true;
						break;
				}
				controller.screens.game.Show(() =>
				{
					QuaroRio.Platform.Ad.OnGame();
					controller.character.OnGame();
				});
			}
		}

		public virtual void OnFinish()
		{
			parent.SetPosition(0, 0, 0);
			controller.cameras.main.StopTweens();
			controller.control.OnFinish();
			controller.counter.OnFinish();
			controller.controllers.mission.OnFinish();
			// STORE restarts at once; GAME and REVIVE hand two callbacks to the ad layer; any
			// other value of p shows the finish screen.
			switch (controller.p)
			{
				default:
					controller.screens.finish.Show();
					break;
				case Controller.State.STORE:
					controller.environment.Reset();
					controller.generator.Reset();
					controller.state = Controller.State.NONE;
					controller.ChangeState(Controller.State.GAME);
					break;
				case Controller.State.GAME:
				case Controller.State.REVIVE:
					// The first callback restarts the run the same way OnRestart does; the second
					// only resumes the songs and shows or destroys the process popup depending on
					// its flag.
					Platform.Ad.OnFinish(delegate (bool state)
					{
						controller.popups.process.Destroy();
						controller.Resume();
						controller.environment.Reset();
						controller.generator.Reset();
						controller.state = Controller.State.NONE;
						controller.ChangeState(Controller.State.GAME);
					}, delegate (bool state)
					{
						controller.controllers.songs.Resume();
						if (state) controller.popups.process.Show();
						else controller.popups.process.Destroy();
					});
					break;
			}
		}

		public virtual void OnRestart()
		{
			controller.environment.Reset();
			controller.generator.Reset();
			// The state changes only after the game screen has hidden; the controller state is
			// cleared to NONE first, as in the restart paths of OnFinish.
			controller.screens.game.Hide(delegate ()
			{
				controller.state = Controller.State.NONE;
				controller.ChangeState(Controller.State.GAME);
			});
		}

		public virtual void OnRevive()
		{
			// As in OnStore, OnMore, OnWheel and OnCapture, the controllers are notified straight
			// after Show is called, not from its empty callback.
			controller.screens.revive.Show(() =>
			{

			});
			controller.character.OnRevive();
			controller.controllers.mission.OnRevive();
			controller.generator.OnRevive();
			controller.control.OnRevive();
			controller.counter.OnRevive();
		}

		public virtual void OnStore()
		{
			controller.screens.store.Show(() =>
			{

			});
			controller.character.OnStore();
			controller.controllers.mission.OnStore();
			controller.controllers.songs.OnStore();
			controller.generator.OnStore();
			controller.control.OnStore();
			controller.counter.OnStore();
		}

		public virtual void OnSong()
		{
			
		}
		
		public virtual void OnRent()
		{
			controller.character.OnRent();
			controller.controllers.mission.OnRent();
			controller.generator.OnRent();
			controller.control.OnRent();
			controller.counter.OnRent();
		}

		public virtual void OnMore()
		{
			controller.screens.more.Show(() =>
			{

			});
			controller.character.OnMore();
			controller.controllers.mission.OnMore();
			controller.generator.OnMore();
			controller.control.OnMore();
			controller.counter.OnMore();
		}

		public virtual void OnWheel()
		{
			controller.screens.wheel.Show(() =>
			{

			});
			controller.character.OnWheel();
			controller.controllers.mission.OnWheel();
			controller.generator.OnWheel();
			controller.control.OnWheel();
			controller.counter.OnWheel();
		}

		public virtual void OnCapture()
		{
			controller.screens.capture.Show(() =>
			{

			});
			controller.character.OnCapture();
			controller.controllers.mission.OnCapture();
			controller.generator.OnCapture();
			controller.control.OnCapture();
			controller.counter.OnCapture();
		}

		public virtual void OnPromotion()
		{
			// The promotion screen opens only after the process popup calls back, and the
			// controllers are notified only after that screen has shown.
			controller.popups.process.Show(Popups.Process.Type.PROMOTION, delegate (bool state)
			{
				controller.screens.promotion.Show(() =>
				{
					controller.character.OnPromotion();
					controller.controllers.mission.OnPromotion();
					controller.generator.OnPromotion();
					controller.control.OnPromotion();
					controller.counter.OnPromotion();
				});
			});
		}

		public virtual void OnPause(bool showPause = true)
		{
			controller.cameras.main.Pause();
			controller.character.Pause();
			controller.elements.Pause();
			controller.control.UpdateGame();
			controller.controllers.songs.Pause();
			switch (controller.state)
			{
				case Controller.State.GAME:
					controller.screens.game.OnPause(false);
					break;
			}
		}

		public virtual void OnResume()
		{
			controller.cameras.main.Resume();
			controller.character.Resume();
			controller.elements.Resume();
			controller.controllers.songs.Resume();
			switch (controller.state)
			{
				case Controller.State.GAME:
					controller.screens.game.OnResume();
					break;
			}
		}

		public virtual void OnLose()
		{
			controller.character.OnLose();
			controller.controllers.songs.OnLose();
			controller.counter.OnLose();
			controller.control.OnLose();
			controller.screens.game.OnLose();
			controller.generator.OnLose();
			// After a 0.1 second delay and the game screen hiding, the next state depends on
			// connectivity: with no internet the run goes to FINISH with nextLevel cleared,
			// otherwise to REVIVE.
			this.Sequence(
				this.Delay(0.1f),
				this.Finish(delegate ()
				{
					controller.screens.game.Hide(delegate ()
					{
						switch (Internet.Status())
						{
							case Internet.Type.NONE:
								controller.counter.nextLevel = false;
								controller.ChangeState(Controller.State.FINISH);
								break;
							default:
								controller.ChangeState(Controller.State.REVIVE);
								break;
						}
					});
				}));
		}

		public virtual void OnBest()
		{
			controller.controllers.notifications.Show(ControllerNotifications.Type.SCORE);
		}

		public virtual void OnMissionComplete()
		{
			controller.controllers.notifications.Show(ControllerNotifications.Type.MISSION);
		}

		public virtual void OnEndLess()
		{
			
		}

		public Elements.SkinPool GetCurrentSkin()
		{
			return controller.elements.skinPool[GetSkinIndex() % controller.elements.skinPool.Length];
		}

		public int GetSkinIndex()
		{
			// Subtracts 2002 from the resolved skin, so 2002 gives 0 and 2003 gives 1; Math.Range
			// holds the result between 0 and the last skinPool slot.
			return Math.Range(index.skin - 2002, 0, controller.elements.skinPool.Length - 1);
		}

		public int GetCurrentPlateIndex()
		{
			// Parses the active scheme's platformIndex, which is 0 after ReloadIndex whenever
			// use_skin_config is off.
			return GetScheme().platformIndex.ToInt();
		}

		public string GetSkinName()
		{
			// Names exist for indices 0 to 3; any other index returns an empty string.
			switch (GetSkinIndex())
			{
				case 0: return "Fruit";
				case 1: return "Cake";
				case 2: return "Vegetable";
				case 3: return "Christmas";
				default: return string.Empty;
			}
		}

		public virtual void Reset()
		{
			controller.Reset();
		}

		public virtual void RandomColor()
		{
		}

		public SkinScheme GetSkinScheme(int skinIndex)
		{
			// Out-of-range skin indices are pulled into the array's bounds instead of throwing.
			return skinSchemes[Math.Range(skinIndex, 0, skinSchemes.Length - 1)];
		}

		public virtual Scheme GetScheme(int index)
		{
			var skinIndex = GetSkinIndex();
			var skinScheme = skinSchemes[skinIndex];
			// Wraps the given index over the scheme count; with 10 schemes, index 23 gives scheme
			// 3.
			return skinScheme.schemeColors[index % skinScheme.schemeColors.Length];
		}

		public virtual Scheme GetScheme()
		{
			// Picks by the counter's plateIndex, wrapped the same way; with 30 schemes, plateIndex
			// 31 gives scheme 1.
			var colorIndex = controller.counter.values.plateIndex;
			var skinIndex = GetSkinIndex();
			var skinScheme = skinSchemes[skinIndex];
			colorIndex %= skinScheme.schemeColors.Length;
			return skinScheme.schemeColors[colorIndex];
		}

		public virtual Color GetColor()
		{
			return GetScheme().ball;
		}

		public virtual void UpdateIndexes()
		{
			index.selectBall = controller.controllers.store.GetCurrentIndex(Item.Type.BALL);
			index.selectSkin = controller.controllers.store.GetCurrentIndex(Item.Type.SKIN);
			index.selectSong = controller.controllers.store.GetCurrentIndex(Item.Type.SONG);
			index.song = index.selectSong;
			// A selection equal to 2001 is replaced by a random index from the store; any other
			// value is used as it is.
			switch (index.selectBall)
			{
				case 2001:
					index.ball = controller.controllers.store.GetRandomIndex(Item.Type.BALL, true);
					break;
				default:
					index.ball = index.selectBall;
					break;
			}
			switch (index.selectSkin)
			{
				case 2001:
					index.skin = controller.controllers.store.GetRandomIndex(Item.Type.SKIN, true);
					break;
				default:
					index.skin = index.selectSkin;
					break;
			}
			// A skin of 0 becomes 2002, so GetSkinIndex maps it to slot 0 instead of a negative
			// offset; a negative song falls back to 0.
			if (index.skin == 0) index.skin = 2002;
			if (index.song < 0) index.song = 0;
		}

		public virtual Color GetColor(float h)
		{
			var color = ColorHSL.FromColor(GetColor());
			color.l = 1f;
			return ColorHSL.ToColor(color);
		}

		public virtual void UpdateMenu()
		{
			controller.character.UpdateMenu();
			controller.generator.UpdateMenu();
			controller.control.UpdateMenu();
			controller.counter.UpdateMenu();
		}

		public virtual void UpdatePrepare()
		{
			controller.character.UpdatePrepare();
			controller.generator.UpdatePrepare();
			controller.control.UpdatePrepare();
			controller.counter.UpdatePrepare();
		}

		public virtual void UpdateGame()
		{
			controller.character.UpdateGame();
			controller.generator.UpdateGame();
			controller.control.UpdateGame();
			controller.counter.UpdateGame();
		}

		public virtual void UpdateFinish()
		{
			controller.character.UpdateFinish();
			controller.generator.UpdateFinish();
			controller.control.UpdateFinish();
			controller.counter.UpdateFinish();
		}

		public virtual void UpdateRevive()
		{
			controller.character.UpdateRevive();
			controller.generator.UpdateRevive();
			controller.control.UpdateRevive();
			controller.counter.UpdateRevive();
		}

		public virtual void UpdateSong()
		{

		}

		public virtual void UpdateStore()
		{
			controller.character.UpdateStore();
			controller.generator.UpdateStore();
			controller.control.UpdateStore();
			controller.counter.UpdateStore();
		}

		public virtual void UpdateRent()
		{
			controller.character.UpdateRent();
			controller.generator.UpdateRent();
			controller.control.UpdateRent();
			controller.counter.UpdateRent();
		}

		public virtual void UpdateMore()
		{
			controller.character.UpdateMore();
			controller.generator.UpdateMore();
			controller.control.UpdateMore();
			controller.counter.UpdateMore();
		}

		public virtual void UpdateWheel()
		{
			controller.character.UpdateWheel();
			controller.generator.UpdateWheel();
			controller.control.UpdateWheel();
			controller.counter.UpdateWheel();
		}

		public virtual void UpdateCapture()
		{
			controller.character.UpdateCapture();
			controller.generator.UpdateCapture();
			controller.control.UpdateCapture();
			controller.counter.UpdateCapture();
		}

		public virtual void UpdatePromotion()
		{
			controller.character.UpdatePromotion();
			controller.generator.UpdatePromotion();
			controller.control.UpdatePromotion();
			controller.counter.UpdatePromotion();
		}
	}
}
