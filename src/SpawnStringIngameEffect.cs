/*
 * Maps IngameEffectType values to the names of pooled effects and wraps the in-game effect pool.
 * Spawning looks up the name for a type, and despawning passes the instance straight to the pool.
 * The map is filled once by the static constructor and keyed by the enum's integer value.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

namespace DorteRia
{
    public static class SpawnStringIngameEffect
    {
        /// <summary>
        /// Keyed by (int)IngameEffectType; only the types added in the static constructor have
        /// names.
        /// </summary>
        private static Dictionary<int, string> dicSpawnStringType;

        /// <summary>
        /// Runs once before first use. A repeated key in these Add calls would throw, which
        /// surfaces as a TypeInitializationException and leaves the class unusable.
        /// </summary>
        static SpawnStringIngameEffect()
        {
            dicSpawnStringType = new Dictionary<int, string>();

            dicSpawnStringType.Add((int)IngameEffectType.ROLL_THE_TOY_BALL, "eff_roll_the_toy_ball");

            dicSpawnStringType.Add((int)IngameEffectType.COLOR_RED       , "ChipRed");
            dicSpawnStringType.Add((int)IngameEffectType.COLOR_YELLOW    , "ChipYellow");
            dicSpawnStringType.Add((int)IngameEffectType.COLOR_GREEN     , "ChipGreen");
            dicSpawnStringType.Add((int)IngameEffectType.COLOR_CYAN      , "ChipCyan");
            dicSpawnStringType.Add((int)IngameEffectType.COLOR_BLUE      , "ChipBlue");
            dicSpawnStringType.Add((int)IngameEffectType.COLOR_PURPLE    , "ChipPurple");

            dicSpawnStringType.Add((int)IngameEffectType.FIREWORK1       , "Firework1");
            dicSpawnStringType.Add((int)IngameEffectType.FIREWORK2       , "Firework2");
            dicSpawnStringType.Add((int)IngameEffectType.FIREWORK3       , "Firework3");

            dicSpawnStringType.Add((int)IngameEffectType.BALL            , "ToyBall");
            dicSpawnStringType.Add((int)IngameEffectType.RAINBOW_BALL    , "RainbowBall");

            dicSpawnStringType.Add((int)IngameEffectType.COLLECTING_TOY_MOUSE, "eff_collecting_toy_mouse");

            dicSpawnStringType.Add((int)IngameEffectType.BURST_STAR_INGAME      , "eff_burst_star_ingame");
            dicSpawnStringType.Add((int)IngameEffectType.GRASS_TILE_1           , "GrassTile1");
            dicSpawnStringType.Add((int)IngameEffectType.GRASS_TILE_2           , "GrassTile2");
            dicSpawnStringType.Add((int)IngameEffectType.SPRING_JAIL_1          , "SpringJail1");
            dicSpawnStringType.Add((int)IngameEffectType.SPRING_JAIL_2          , "SpringJail2");
            dicSpawnStringType.Add((int)IngameEffectType.SPRING_JAIL_3          , "SpringJail3");

            dicSpawnStringType.Add((int)IngameEffectType.BOX_1           , "Box1");
            dicSpawnStringType.Add((int)IngameEffectType.BOX_2           , "Box2");
            dicSpawnStringType.Add((int)IngameEffectType.BOX_3           , "Box3");
            dicSpawnStringType.Add((int)IngameEffectType.BOX_4           , "Box4");
            dicSpawnStringType.Add((int)IngameEffectType.BOX_5           , "Box5");

            dicSpawnStringType.Add((int)IngameEffectType.HORIZONTALBOMB   , "HorizontalBomb");
            dicSpawnStringType.Add((int)IngameEffectType.VERTICALBOMB     , "VerticalBomb");
            dicSpawnStringType.Add((int)IngameEffectType.ROUNDBOMB        , "RoundBomb");

            dicSpawnStringType.Add((int)IngameEffectType.BOMB1X4_EFFECT   , "eff_1x4");
            dicSpawnStringType.Add((int)IngameEffectType.BOMB2X2_EFFECT   , "eff_2x2");
            dicSpawnStringType.Add((int)IngameEffectType.BOMB3X3_EFFECT   , "eff_3x3");
            dicSpawnStringType.Add((int)IngameEffectType.BOMB4X1_EFFECT   , "eff_4x1");

            dicSpawnStringType.Add((int)IngameEffectType.BOX_POP          , "eff_boxpop");
            dicSpawnStringType.Add((int)IngameEffectType.GRASS_POP        , "eff_grasspop");
            dicSpawnStringType.Add((int)IngameEffectType.TOPUI_COLLECT    , "eff_topui_collect");
            dicSpawnStringType.Add((int)IngameEffectType.TILE_HIGHLIGHT   , "eff_tile_highlight");
            dicSpawnStringType.Add((int)IngameEffectType.HINT_OUTLINE     , "eff_hint_outline");

            dicSpawnStringType.Add((int)IngameEffectType.TOAST_MESSAGE_LEVEL_CLEAR, "ToastMessageLevelClear");
            dicSpawnStringType.Add((int)IngameEffectType.TOAST_MESSAGE_SHUFFLE, "ToastMessageShuffle");
        }

        /// <summary>
        /// Returns string.Empty for a type with no entry instead of throwing.
        /// </summary>
        public static string Get(IngameEffectType type)
        {
            if (!dicSpawnStringType.ContainsKey((int)type))
                return string.Empty;

            return dicSpawnStringType[(int)type];
        }

        /// <summary>
        /// An unmapped type reaches Spawn as an empty name; the pool returns a Transform, whose
        /// GameObject is handed back.
        /// </summary>
        public static GameObject GetSpawnedObject(IngameEffectType type)
        {
            return PoolManager.PoolOfIngameEffects.Spawn(Get(type)).gameObject;
        }

        public static void Despawn(Transform instance)
        {
            PoolManager.PoolOfIngameEffects.Despawn(instance);
        }

        /// <summary>
        /// Returns the instance to the pool after the given delay instead of at once.
        /// </summary>
        public static void Despawn(Transform instance, float seconds)
        {
            PoolManager.PoolOfIngameEffects.Despawn(instance, seconds);
        }

        /// <summary>
        /// Lets callers check whether the pool is enabled before spawning or despawning.
        /// </summary>
        public static bool IsEnablePool()
        {
            return PoolManager.IsEnablePoolOfIngameEffects;
        }

        /// <summary>
        /// Returns every active effect to the pool in one call.
        /// </summary>
        public static void DespawnAll()
        {
            PoolManager.PoolOfIngameEffects.DespawnAll();
        }
    }
}
