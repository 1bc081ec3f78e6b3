/*
 * Finishes episode 1 with the lobby helper, then swipes the roadmap with synthetic drag events and
 * checks which episode's watch button shows and what watching it loads. Swipe finds the active
 * SwipeHandler, sends begin, drag and end events from one point to that point moved by the
 * distance, and runs 0.6 s for the move to settle.
 */
using DorteRia.Doppio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace DorteRia.Tests
{
	public class RoadmapTests
	{
		static Button Watch(int episode) { return Game.Find<Button>("MovieSelectItem_" + episode + "/btnWatch"); }

		/// <summary>Drags that many pixels across the active roadmap swipe object (right when positive), as the host's swipe command does.</summary>
		static void Swipe(float distance)
		{
			GameObject target = System.Array.Find(Object.FindObjectsOfType<SwipeHandler>(), h => h.isActiveAndEnabled).gameObject;
			// Press and start share one point, so the drag covers exactly the given distance.
			PointerEventData pointer = new PointerEventData(null) { pressPosition = new Vector2(360f, 640f), position = new Vector2(360f, 640f) };
			ExecuteEvents.Execute(target, pointer, ExecuteEvents.beginDragHandler);
			pointer.position = new Vector2(360f + distance, 640f);
			ExecuteEvents.Execute(target, pointer, ExecuteEvents.dragHandler);
			ExecuteEvents.Execute(target, pointer, ExecuteEvents.endDragHandler);
			Game.Run(0.6f);
		}

		[Fact]
		public void SwipeRightCentresEpisodeOneWhoseWatchBringsItsFinishedSet()
		{
			LobbyTests.FinishEpisodeOneToRoadmap();
			// The clear effect is still playing: the roadmap takes no input yet.
			Swipe(-300f);
			Assert.Null(Watch(2));
			// Once the effect ends, episode 2 is centred and its watch button is usable.
			Assert.True(Game.RunUntil(() => Watch(2) != null && Watch(2).interactable), Game.Log);

			// One right swipe centres episode 1 and removes episode 2's button; a second right
			// swipe leaves episode 1 centred at x 0.
			Swipe(300f);
			Assert.True(Watch(1) != null && Watch(1).interactable);
			Assert.Null(Watch(2));
			Swipe(300f);
			Assert.NotNull(Watch(1));
			Assert.Equal(0f, Game.Find<MovieSelectItem>("MovieSelectItem_1").transform.localPosition.x);

			string before = Game.Log;
			Game.Click("MovieSelectItem_1/btnWatch");
			Assert.True(Game.RunUntil(() => Game.Since(before).Contains("[Lobby] start")), Game.Log);
			Assert.Equal(1, UserData.FOCUSED_EPISODE);
			Trailer trailer = SingletonForGameObject<TrailerManager>.Instance.currentTrailer;
			// Watching the finished episode shows its tenth furniture, with the trailer scaled to
			// 1.15 to three decimals.
			Assert.True(trailer.transform.Find("Furniture_1_10").gameObject.activeSelf);
			Assert.Equal(1.15f, trailer.transform.localScale.x, 3);
		}
	}
}
