/*
 * Checks the visual and scene helpers: the in-game effect pool named per IngameEffectType, the
 * common effect manager's coin, appear and collect-throw effects, scene changes with and without
 * the loading curtain's fade, the Gradient mesh effect and PrefabStorage. Each test starts from
 * Game.Fresh or Game.Boot and moves time forward with Game.Run, so every timing check is in engine
 * seconds. Curtain reaches the loading curtain through the first LoadingHandler in the scene and
 * returns its canvas group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorteRia;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DorteRia.Tests
{
	public class EffectTests
	{
		static CanvasGroup Curtain()
		{
			LoadingHandler handler = UnityEngine.Object.FindObjectsOfType<LoadingHandler>().FirstOrDefault();
			Assert.NotNull(handler);
			return handler.canvasLoading;
		}

		// Job 25
		[Fact]
		public void IngameEffectPoolSpawnsByMappedNameAndReusesDespawned()
		{
			Game.Fresh();
			// The pool names need not follow the enum spelling; BOMB1X4_EFFECT maps to "eff_1x4".
			Assert.Equal("Firework1", SpawnStringIngameEffect.Get(IngameEffectType.FIREWORK1));
			Assert.Equal("eff_1x4", SpawnStringIngameEffect.Get(IngameEffectType.BOMB1X4_EFFECT));
			Assert.Equal("ToastMessageShuffle", SpawnStringIngameEffect.Get(IngameEffectType.TOAST_MESSAGE_SHUFFLE));

			GameObject fx = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.RAINBOW_BALL);
			Assert.True(SpawnStringIngameEffect.IsEnablePool());
			// StartsWith leaves room for any suffix added to the spawned instance's name.
			Assert.StartsWith("RainbowBall", fx.name);
			Assert.True(fx.activeInHierarchy);
			// Half a second of delay: at 0.3 s the effect is still active, and by 0.6 s it has
			// been returned.
			SpawnStringIngameEffect.Despawn(fx.transform, 0.5f);
			Game.Run(0.3f);
			Assert.True(fx.activeSelf);
			Game.Run(0.3f);
			Assert.False(fx.activeSelf);
			// The next spawn of the same type returns the object just despawned, which shows the
			// pool reuses it.
			Assert.Same(fx, SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.RAINBOW_BALL));

			GameObject other = SpawnStringIngameEffect.GetSpawnedObject(IngameEffectType.BOX_POP);
			Assert.StartsWith("eff_boxpop", other.name);
			SpawnStringIngameEffect.DespawnAll();
			// DespawnAll returns spawned effects of different types together.
			Assert.False(fx.activeSelf || other.activeSelf);
		}

		[Fact]
		public void EveryIngameEffectTypeHasItsOwnPoolName()
		{
			var names = Enum.GetValues(typeof(IngameEffectType)).Cast<IngameEffectType>().Select(SpawnStringIngameEffect.Get).ToList();
			// Every type has a non-empty name and no two types share one; an undefined value such
			// as 999 gets an empty string.
			Assert.DoesNotContain(string.Empty, names);
			Assert.Equal(names.Count, names.Distinct().Count());
			Assert.Equal(string.Empty, SpawnStringIngameEffect.Get((IngameEffectType)999));
		}

		[Fact]
		public void CoinSpinEffectsFlyCallBackAndReturnToTheirPool()
		{
			Game.Boot();
			CommonEffectManager manager = SingletonForGameObject<CommonEffectManager>.Instance;
			// Passing true counts inactive children too, so pooled coins waiting for reuse are
			// included.
			int pooled = manager.GetComponentsInChildren<CommonCoinSpinEffect>(true).Length;
			int arrived = 0;
			var target = new Vector3(300f, 500f, 0f);
			for (int i = 0; i < 12; i++)
				manager.AddSpinCoinThrow(Vector3.zero, target, 0.5f, () => arrived++);
			// Of the twelve throws, only those beyond the pre-made coins add instances, so the
			// pool grows by two.
			Assert.Equal(pooled + 2, manager.GetComponentsInChildren<CommonCoinSpinEffect>(true).Length);    // 10 made ahead
			// 1.5 s is well past the 0.5 s flight, so every callback has had time to run.
			Game.Run(1.5f);
			Assert.Equal(12, arrived);
			// The prefab template sits under the manager as a child and is left out of the check.
			Assert.DoesNotContain(manager.GetComponentsInChildren<CommonCoinSpinEffect>(true), e => e.gameObject.activeSelf && e != manager.prefabCoinSpin);

			for (int i = 0; i < 12; i++)
				manager.AddSpinCoinThrow(Vector3.zero, target, 0.5f, null);
			// The second batch reuses the twelve idle coins, so the count does not grow.
			Assert.Equal(pooled + 2, manager.GetComponentsInChildren<CommonCoinSpinEffect>(true).Length);
			Game.Run(1.5f);
			Assert.Equal(12, arrived);    // a reused coin does not call the old callback

			manager.AddObjectAppear(new Vector3(5f, 6f, 0f));
			manager.AddCollectThrow(Vector3.zero, target);
			// Single with the prefab excluded asserts that exactly one copy was spawned.
			CommonAppearEffect appear = manager.GetComponentsInChildren<CommonAppearEffect>().Single(e => e != manager.prefabAppear);
			CommonCollectThrowEffect thrown = manager.GetComponentsInChildren<CommonCollectThrowEffect>().Single(e => e != manager.prefabCollectThrow);
			Assert.Equal(5f, appear.transform.position.x);
			Game.Run(1.1f);
			// After 1.1 s the thrown effect has reached the target's x of 300, compared to one
			// decimal place.
			Assert.Equal(300f, thrown.transform.position.x, 1);
			Game.Run(2.5f);
			// By 3.6 s in all, both effects have finished and been deactivated.
			Assert.False(appear.gameObject.activeSelf || thrown.gameObject.activeSelf);
		}

		// Job 26
		[Fact]
		public void SceneChangeFadesCurtainInSwapsScenesAndFadesItOut()
		{
			Game.Boot();
			Game.Run(1f);
			SingletonForGameObject<SceneTransitionManager>.Instance.ChangeScene(SceneType.E_INGAME, null);
			// A quarter second in, the curtain is mid fade-in while the lobby is still up.
			Game.Run(0.25f);
			CanvasGroup curtain = Curtain();
			Assert.True(curtain.gameObject.activeInHierarchy);
			Assert.InRange(curtain.alpha, 0.3f, 0.7f);
			Assert.True(SingletonForGameObject<Lobby>.Instance.gameObject.activeSelf);
			// By 0.55 s the lobby has been swapped out for the in-game scene behind the curtain.
			Game.Run(0.3f);
			Assert.False(SingletonForGameObject<Lobby>.Instance.gameObject.activeSelf);
			Assert.True(SingletonForGameObject<IngameScene>.Instance.gameObject.activeSelf);
			// At 0.8 s the curtain is partway through fading out, then it is hidden by 1.3 s.
			Game.Run(0.25f);
			Assert.InRange(curtain.alpha, 0.2f, 0.8f);
			Game.Run(0.5f);
			Assert.False(curtain.gameObject.activeSelf);
		}

		[Fact]
		public void ImmediateSceneChangeShowsAndHidesCurtainWithoutFade()
		{
			Game.Boot();
			Game.Run(1f);
			// The third argument skips the fade: the curtain starts at full alpha, and within 0.1
			// s the scene is swapped and the curtain hidden.
			SingletonForGameObject<SceneTransitionManager>.Instance.ChangeScene(SceneType.E_INGAME, null, true);
			CanvasGroup curtain = Curtain();
			Assert.Equal(1f, curtain.alpha);
			Game.Run(0.1f);
			Assert.True(SingletonForGameObject<IngameScene>.Instance.gameObject.activeSelf);
			Assert.False(curtain.gameObject.activeSelf);
		}

		// Job 30
		[Fact]
		public void GradientColoursQuadTopAndBottomEdges()
		{
			Game.Fresh();
			var go = new GameObject("label");
			var gradient = go.AddComponent<global::Gradient>();
			var top = new Color32(255, 0, 0, 255);
			var bottom = new Color32(0, 0, 255, 255);
			gradient.ChangeColor(top, bottom);
			var vh = new VertexHelper();
			// Twelve stream vertices make two quads; all start with colour 9,9,9,9, so any vertex
			// the effect skipped would stand out.
			vh.AddUIVertexTriangleStream(Enumerable.Repeat(new UIVertex { color = new Color32(9, 9, 9, 9) }, 12).ToList());
			gradient.ModifyMesh(vh);
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			Assert.Equal(12, verts.Count);
			// Within each six-vertex quad, positions 0, 1 and 5 are on the top edge and 2, 3 and 4
			// on the bottom edge.
			foreach (int i in new[] { 0, 1, 5, 6, 7, 11 })
				Assert.Equal(top, verts[i].color);
			foreach (int i in new[] { 2, 3, 4, 8, 9, 10 })
				Assert.Equal(bottom, verts[i].color);

			// A lower offset mixes the bottom colour into the top edge: factor 0.2 - 0.5 + 1 = 0.7.
			gradient.Offset = 0.2f;
			gradient.ModifyMesh(vh);
			vh.GetUIVertexStream(verts);
			// With the 0.7 factor, red is about 255 × 0.7 ≈ 178.5 and blue about 255 × 0.3 ≈ 76.5,
			// hence the ranges; the bottom edge stays pure blue.
			Assert.InRange(verts[0].color.r, 177, 179);
			Assert.InRange(verts[0].color.b, 76, 77);
			Assert.Equal(bottom, verts[3].color);

			// An inactive effect leaves the mesh alone.
			go.SetActive(false);
			gradient.ChangeColor(bottom, top);
			gradient.ModifyMesh(vh);
			vh.GetUIVertexStream(verts);
			// Vertex 3 keeps the old bottom colour, not the swapped-in red.
			Assert.Equal(bottom, verts[3].color);
		}

		// Job 31
		[Fact]
		public void PrefabStorageHandsOutPlacedCopiesByType()
		{
			Game.Fresh();
			var prefab = new GameObject("heart");
			prefab.AddComponent<Image>();
			var go = new GameObject("storage");
			// Adding the component to an inactive object holds back Unity's Awake and OnEnable
			// until activation, so cItems is in place before the storage first runs and sets inst.
			go.SetActive(false);
			var storage = go.AddComponent<PrefabStorage>();
			storage.cItems = new List<PrefabStorage.PrefabStorageItem>
			{
				new PrefabStorage.PrefabStorageItem { item = prefab, type = (PrefabStorageType)0, category = "ui" },
			};
			go.SetActive(true);
			Assert.Same(storage, PrefabStorage.inst);

			Image a = storage.GetItem<Image>((PrefabStorageType)0);
			// Each call makes its own copy, and the positioned overload places only the copy; the
			// template stays at the origin.
			GameObject b = storage.GetItem((PrefabStorageType)0, new Vector3(1f, 2f, 3f), Quaternion.Euler(0f, 0f, 90f));
			Assert.NotNull(a);
			Assert.NotSame(prefab, a.gameObject);
			Assert.NotSame(a.gameObject, b);
			Assert.NotNull(b.GetComponent<Image>());
			Assert.Equal(new Vector3(1f, 2f, 3f), b.transform.position);
			Assert.Equal(new Vector3(0f, 0f, 0f), prefab.transform.position);
			// A type with no registered entry throws KeyNotFoundException.
			Assert.Throws<KeyNotFoundException>(() => storage.GetItem((PrefabStorageType)1));
		}
	}
}
