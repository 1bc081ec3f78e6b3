/*
 * Declares the game's resource, music, jewel-purpose and sound-effect enums, and a singleton that
 * plays effects and music on two AudioSources it adds to its own GameObject. Effect and music
 * clips are loaded from Resources by the enum member's name, so renaming an E_SFX or E_BGM member
 * changes which clip is looked up. The switch state lives in PlayerPrefs: SfxPlayer reads it on
 * each Play, while BgmPlayer is also told through OnSwitch when the music switch changes. Both
 * players are created in DorteRiaAwake, so nothing may use them before that runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
/// <summary>
/// Values count up from 0 in declaration order, so inserting or reordering a member changes the
/// number of every member after it.
/// </summary>
public enum E_Resource
{
	Jennifer = 0,
	Partner_001,
	Partner_002,
	Partner_003,
	Partner_004,
	Partner_005,
	Partner_006,
	CanvasCoverManager,
	loading_curtain,
	eff_item_backlight,
	eff_spotlight,
	itembox_ani,
	POPUP_COIN,
	POPUP_GORGEOUS_EFF,
	POPUP_SLATE,
	speech_bubble,
	CommonResource,
	ResourceManager,
	BOMBEFFECT,
	BombXBombPopEff,
	BONUSBOMBEFFECT,
	COLORBOMBPOP,
	CUSIONPOP,
	eff_topui_collect,
	GENERATORACTION,
	HIDDENTILEPOP,
	ICEPOP,
	ITEMBTNEFFECT,
	JELLYPOP,
	LINEEFFECT,
	NEWPOP_1,
	NEWPOP_2,
	NEWPOP_3,
	NEWPOP_4,
	NEWPOP_5,
	NEWPOP_6,
	OUTLINE,
	PLANEFINALPOP,
	PLANETRAILCLOUD,
	PlaneTrailNormal,
	ROPELAYEREDPOP,
	SCISSOR_POP,
	SCISSOR_START,
	SELECTOR,
	SPECIALBLOCKCOMBINE,
	SPECIALBLOCKMERGE,
	SWAPEFFECT_BACK,
	SWAPEFFECT_GO,
	TRUCKREADY,
	WILDORIGINPOP,
	WILDTARGETBACK,
	WILDTARGETFRONT,
	WILDTARGETLASER,
	WILDTARGETPOP,
	WILDWILDBG,
	WOODBOX_CHAINPOP,
	WOODBOX_WOODPOP,
	BIGPLATE,
	BOMB_SPINE,
	BRINGDOWN,
	CARPET,
	CUSION,
	ERASER,
	GRAVITY,
	HIDDEN,
	ICE,
	JELLY,
	NORMAL_SPINE,
	PIPE,
	PRODUCE,
	ROPE,
	SAND,
	SCISSORS,
	TILE,
	TRUCK,
	WILD_SPINE,
	WOODBOX,
	TOAST_BRAVO,
	TOAST_FANTASTIC,
	TOAST_GREATACTION,
	TOAST_SHUFFLE,
	TOAST_SUPERSTAR,
	ClearCondition,
	IngameItemSlot,
	UIClearConditions,
	UIIngame,
	UIIngameSetting,
	UIItems,
	UILevelMoves,
	CanvasLoading,
	LoaderSettingUI,
	eff_firework_style,
	eff_full_trailer_effect,
	eff_furniture_select,
	eff_furniture_select2,
	PopupCommon,
	PopupCommonOLD,
	PopupFBConnected,
	PopupNetworkDisconnected,
	PopupNoticePositive,
	PopupDailyReward,
	PopupDataSync,
	complete,
	PopupEpisodeComplete,
	GameRetryBoard,
	PopupGameFail,
	PopupIngameOutOfMoves,
	BoosterItemSlot,
	PopupGamePlay,
	PopupGameQuit,
	PopupIngameNoPossibleMoves,
	PopupIngameStartSlide,
	PopupItemShop,
	PopupItemUnlocked,
	PopupJewelShop,
	PopupLevelCompleteSlide,
	PopupLevelReward,
	PopupLifeShop,
	PopupReviewUs,
	BoardUserName,
	PopupSetting,
	PopupSettingORIGINAL,
	PopupShop,
	PopupTutorial,
	TutorialHandCursor,
	CanvasRoadmapUI,
	MovieSelectItem,
	poster_coming,
	poster_ep001,
	poster_ep002,
	poster_ep003,
	poster_ep004,
	poster_ep005,
	poster_ep006,
	SoundManager,
	SelectIcon,
    Furniture_1_1,
    Furniture_1_10,
    Furniture_1_2,
    Furniture_1_3,
    Furniture_1_4,
    Furniture_1_5,
    Furniture_1_6,
    Furniture_1_7,
    Furniture_1_8,
    Furniture_1_9,
    Trailer_001,
    Furniture_2_1,
    Furniture_2_10,
    Furniture_2_11,
    Furniture_2_12,
    Furniture_2_2,
    Furniture_2_3,
    Furniture_2_4,
    Furniture_2_5,
    Furniture_2_6,
    Furniture_2_7,
    Furniture_2_8,
    Furniture_2_9,
    Trailer_002,
    Furniture_3_1,
    Furniture_3_10,
    Furniture_3_11,
    Furniture_3_12,
    Furniture_3_2,
    Furniture_3_3,
    Furniture_3_4,
    Furniture_3_5,
    Furniture_3_6,
    Furniture_3_7,
    Furniture_3_8,
    Furniture_3_9,
    Trailer_003,
    Furniture_4_1,
    Furniture_4_10,
    Furniture_4_11,
    Furniture_4_12,
    Furniture_4_13,
    Furniture_4_14,
    Furniture_4_15,
    Furniture_4_16,
    Furniture_4_17,
    Furniture_4_18,
    Furniture_4_19,
    Furniture_4_2,
    Furniture_4_20,
    Furniture_4_3,
    Furniture_4_4,
    Furniture_4_5,
    Furniture_4_6,
    Furniture_4_7,
    Furniture_4_8,
    Furniture_4_9,
    Trailer_004,
    Furniture_5_1,
    Furniture_5_10,
    Furniture_5_11,
    Furniture_5_12,
    Furniture_5_13,
    Furniture_5_14,
    Furniture_5_15,
    Furniture_5_16,
    Furniture_5_17,
    Furniture_5_18,
    Furniture_5_2,
    Furniture_5_3,
    Furniture_5_4,
    Furniture_5_5,
    Furniture_5_6,
    Furniture_5_7,
    Furniture_5_8,
    Furniture_5_9,
    Trailer_005,
    Furniture_6_1,
    Furniture_6_10,
    Furniture_6_11,
    Furniture_6_12,
    Furniture_6_13,
    Furniture_6_14,
    Furniture_6_15,
    Furniture_6_16,
    Furniture_6_17,
    Furniture_6_18,
    Furniture_6_19,
    Furniture_6_2,
    Furniture_6_20,
    Furniture_6_3,
    Furniture_6_4,
    Furniture_6_5,
    Furniture_6_6,
    Furniture_6_7,
    Furniture_6_8,
    Furniture_6_9,
    Trailer_006,
    CanvasLobbyUI,
    CoinTopBar,
    HeartTopBar,
    JewelTopBar
}

/// <summary>
/// Member names double as clip names, because BgmPlayer.Play loads the clip from Resources by
/// ToString().
/// </summary>
public enum E_BGM
{
    st_bgm_ingame_finale = 0,
    st_bgm_ingame_playing_1,
    st_bgm_ingame_playing_2,
    st_bgm_lobby_default,
    st_bgm_prologue
}

public enum E_JEWEL_FOR_WHAT
{
    /// <summary>
    /// NONE is 0, which is also the value of any unset field of this type.
    /// </summary>
    NONE = 0,
    LIFE,
    MOVE,
    INGAMEITEM,
    BOOSTERS
}

/// <summary>
/// Effect sounds, named after their clips (loaded by name from Resources).
/// </summary>
public enum E_SFX
{
	pt_sfx_common_button,
	pt_sfx_lobby_build_complete,
	st_bgm_ingame_finale_end,
	st_sfx_common_button_tap,
	st_sfx_common_feedback_negative,
	st_sfx_common_feedback_positive,
	st_sfx_common_pop_in,
	st_sfx_common_pop_out,
	st_sfx_common_slate_crak,
	st_sfx_item_focus,
	st_sfx_item_select,
	st_sfx_level_combo_cheer,
	st_sfx_level_fail,
	st_sfx_level_heart_brake,
	st_sfx_level_mission_clear,
	st_sfx_level_out_of_moves,
	st_sfx_level_start,
	st_sfx_lobby_chapter_complete,
	st_sfx_lobby_collect,
	st_sfx_meta_design_select
}

/// <summary>
/// Plays effects and music on two AudioSources of its own. The on/off switches are kept in
/// PlayerPrefs (on by default); nothing plays while a switch is off.
/// </summary>
public class SoundManager : SingletonForGameObject<SoundManager>
{
	/// <summary>
	/// Stored as 1 or 0; if the key is missing, the getters treat the switch as on, so changing a
	/// key string drops the saved choice.
	/// </summary>
	private const string KEY_BGM_ON = "sound_bgm_on";
	private const string KEY_SFX_ON = "sound_sfx_on";

	/// <summary>
	/// Both are null until DorteRiaAwake runs.
	/// </summary>
	public SfxPlayer sfx;
	public BgmPlayer bgm;

	protected override void DorteRiaAwake()
	{
		// Each player gets its own source, so setting loop and clip for music leaves the effect
		// source untouched.
		sfx = new SfxPlayer(this, gameObject.AddComponent<AudioSource>());
		bgm = new BgmPlayer(this, gameObject.AddComponent<AudioSource>());
	}

	/// <summary>
	/// Turning music off stops it; turning it on again resumes the last track.
	/// </summary>
	public bool isBGMOn
	{
		// Any stored value other than 1 reads as off.
		get { return PlayerPrefs.GetInt(KEY_BGM_ON, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(KEY_BGM_ON, value ? 1 : 0);
			PlayerPrefs.Save();
			// The value is saved before this call because Play re-reads isBGMOn from PlayerPrefs.
			// If OnSwitch ran first, turning music on would still see off and play nothing.
			bgm.OnSwitch(value);
		}
	}

	public bool isSFXOn
	{
		get { return PlayerPrefs.GetInt(KEY_SFX_ON, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(KEY_SFX_ON, value ? 1 : 0);
			// No player is notified, so an effect already playing finishes; SfxPlayer only checks
			// the switch on its next Play.
			PlayerPrefs.Save();
		}
	}
}

public class SfxPlayer
{
	private SoundManager _manager;
	private AudioSource _source;
	/// <summary>
	/// Each effect is loaded on its first Play and reused from here afterwards, for as long as this
	/// player lives.
	/// </summary>
	private Dictionary<E_SFX, AudioClip> _clipDic = new Dictionary<E_SFX, AudioClip>();

	public SfxPlayer(SoundManager manager_, AudioSource source_)
	{
		_manager = manager_;
		_source = source_;
	}

	public void Play(E_SFX sfx_)
	{
		// Returning here while sounds are off means no clip is loaded until an effect is actually
		// heard.
		if (_manager.isSFXOn == false)
		{
			return;
		}

		AudioClip clip;
		if (_clipDic.TryGetValue(sfx_, out clip) == false)
		{
			clip = Resources.Load<AudioClip>(sfx_.ToString());
			_clipDic[sfx_] = clip;
		}
		// PlayOneShot lets several effects overlap on the one source instead of replacing its
		// clip.
		_source.PlayOneShot(clip);
	}
}

public class BgmPlayer
{
	private SoundManager _manager;
	private AudioSource _source;
	// The track asked for last, kept while music is off so it resumes when turned on.
	private bool _hasTrack;
	private E_BGM _track;

	public BgmPlayer(SoundManager manager_, AudioSource source_)
	{
		_manager = manager_;
		_source = source_;
		// Loop is set once here; Play only swaps the clip.
		_source.loop = true;
	}

	/// <summary>
	/// Asking for the track already playing keeps it going instead of restarting it.
	/// </summary>
	public void Play(E_BGM bgm_)
	{
		// This is checked before _track is updated. Calling Play(st_bgm_lobby_default) twice while
		// it plays makes the second call return here, and the track keeps going. While music is
		// off the source isn't playing, so a later Play from OnSwitch gets false here and starts
		// the track.
		bool isSame = _hasTrack && _track == bgm_ && _source.isPlaying;
		// The track is recorded even when music is off, so OnSwitch can start it once music is
		// turned on.
		_hasTrack = true;
		_track = bgm_;
		if (_manager.isBGMOn == false || isSame)
		{
			return;
		}

		// Unlike effects, music clips are not cached; each new track is loaded again.
		_source.clip = Resources.Load<AudioClip>(bgm_.ToString());
		_source.Play();
	}

	public void Stop()
	{
		// With no track recorded, turning music back on after Stop plays nothing.
		_hasTrack = false;
		_source.Stop();
	}

	internal void OnSwitch(bool isOn_)
	{
		if (isOn_ == false)
		{
			// _track and _hasTrack are kept, so turning music on again reloads the clip and plays
			// it from the start.
			_source.Stop();
		}
		else if (_hasTrack)
		{
			// isBGMOn is already saved as on here, so Play passes its switch check.
			Play(_track);
		}
	}
}
}
