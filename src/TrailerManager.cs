/*
 * Keeps one trailer object as a child of this manager and swaps it for the lobby episode's prefab
 * or for a past episode's prefab. It also plays a shared full-screen particle effect and three
 * fireworks over the trailer. Prefabs are found by building the name "Trailer_" plus the episode
 * from Utils.GetIntFormatToThreeDigitString, converting it to an E_Resource value and asking
 * ResourceManager for it. Initialize must run first, and the forwarding methods need
 * currentTrailer, which exists only after a trailer has been brought. Effects are created lazily
 * on first use and are then reused by switching them off and on.
 */
using System.Collections.Generic;
using UnityEngine;
using DorteRia.Doppio;

namespace DorteRia
{
	public class TrailerManager : SingletonForGameObject<TrailerManager>
	{
		public Trailer currentTrailer;

		private BasicUserData _bsUser;

		/// <summary>
		/// Shared full trailer effect, created by whichever effect method runs first and reused
		/// afterwards.
		/// </summary>
		private GameObject _effectfull;
		/// <summary>
		/// Firework instances, created once in ShowParticleEffect; the other methods only
		/// deactivate them.
		/// </summary>
		private List<GameObject> _effectList = new List<GameObject>();

		public void Initialize()
		{
            // Cached so that BringCurrentTrailer can read lobbyEpisode; it must be set before any
            // trailer is brought.
            _bsUser = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			BringCurrentTrailer();
		}


		/// <summary>
		/// Loads the trailer for the stored lobbyEpisode. It first destroys the previous trailer
		/// and deactivates every cached effect, so nothing from the last trailer stays visible.
		/// </summary>
		private void BringCurrentTrailer()
		{
			if( currentTrailer != null)
			{
				Destroy(currentTrailer.gameObject);
			}

			if(_effectfull)
				_effectfull.SetActive(false);

			for(int i = 0; i < _effectList.Count; ++i)
			{
				_effectList[i].SetActive(false);
			}

            // The built name has to match an E_Resource member for the intended prefab to be
            // loaded.
            string name = "Trailer_" + Utils.GetIntFormatToThreeDigitString(_bsUser.lobbyEpisode);
            E_Resource resourceEnumValue;
            Utility.TryConvertEnumToEnum<E_Resource>(name, out resourceEnumValue);
            currentTrailer = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(resourceEnumValue)).GetComponent<Trailer>();

            // Parenting first and then zeroing the local position puts the trailer at this
            // manager's origin.
            currentTrailer.transform.SetParent(this.gameObject.transform);
			currentTrailer.transform.localPosition = Utils.v3Zero;

			// The trailer is initialized with UserData.FOCUSED_EPISODE, not with the episode used
			// to pick the prefab.
			currentTrailer.Initialize(UserData.FOCUSED_EPISODE);
			currentTrailer.gameObject.SetActive(true);
			
		}

		/// <summary>
		/// Works like BringCurrentTrailer but for the given episode, with an enlarged scale and the
		/// full effect started at once.
		/// </summary>
		public void BringPastTrailer(int episodeID_)
		{
			if( currentTrailer != null)
			{
				Destroy(currentTrailer.gameObject);
			}

			if(_effectfull)
				_effectfull.SetActive(false);

			for(int i = 0; i < _effectList.Count; ++i)
			{
				_effectList[i].SetActive(false);
			}

            string name = "Trailer_" + Utils.GetIntFormatToThreeDigitString(episodeID_);
            E_Resource resourceEnumValue;
            Utility.TryConvertEnumToEnum<E_Resource>(name, out resourceEnumValue);
            currentTrailer = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(resourceEnumValue)).GetComponent<Trailer>();

			currentTrailer.transform.SetParent(this.gameObject.transform);
			currentTrailer.transform.localPosition = Utils.v3Zero;
			// Utils.v3Plane is scaled by 1.15 and Utils.v3Depth is added unscaled;
			// SetTrailerPastScale applies the same value.
			currentTrailer.transform.localScale = 1.15f * Utils.v3Plane + Utils.v3Depth;

			currentTrailer.Initialize(UserData.FOCUSED_EPISODE);
			currentTrailer.gameObject.SetActive(true);

			// The effect is instantiated only once, so repeated calls reuse the same instance.
			if(_effectfull == null)
			{
				_effectfull = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.eff_full_trailer_effect), Utils.v3Zero, Utils.defaultRotation);
				
			}
			_effectfull.transform.SetParent(this.gameObject.transform);
			_effectfull.transform.localPosition = Utils.v3Zero;
			_effectfull.SetActive(true);
			// Simulate(0, true, true) resets the system and its children to time zero before Play,
			// so a reused effect starts over.
			_effectfull.GetComponent<ParticleSystem>().Simulate(0f, true, true);
			_effectfull.GetComponent<ParticleSystem>().Play();
		}

		public void SetTrailerPastScale()
		{
			currentTrailer.transform.localScale = 1.15f*Utils.v3Plane + Utils.v3Depth;
		}

		public void OnSelectFurniture(int furnitureID_, int typeID_)
		{
			currentTrailer.ShowTempFurniture(furnitureID_, typeID_);
		}

		public void OnCancleIcon()
		{
			currentTrailer.CancelSelect();
		}

		public void OnConfirmIcon()
		{
			currentTrailer.ConfirmSelect();
		}

		public void OnChangeCancelIcon()
		{
			currentTrailer.CancelChange();
		}
		

		public void SetIconVisible(bool isShow_)
		{
			currentTrailer.SetIconActiveTemporary(isShow_);
		}

		/// <summary>
		/// Reloads the trailer from the lobbyEpisode currently held in the cached user data.
		/// </summary>
		public void UpgradeToNextEpisode()
		{
			if(currentTrailer != null)
				Destroy(currentTrailer.gameObject);
			
			BringCurrentTrailer();
		}

		public void SetIconActive(bool isShow_)
		{
			currentTrailer.SetIconActiveTemporary(isShow_);
		}

		/// <summary>
		/// Starts the same effect as BringPastTrailer and additionally turns emission on
		/// explicitly.
		/// </summary>
		public void MaxTrailerCompleteEffect()
		{
			if(_effectfull == null)
			{
				_effectfull = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.eff_full_trailer_effect), Utils.v3Zero, Utils.defaultRotation);
				
			}
			_effectfull.transform.SetParent(this.gameObject.transform);
			_effectfull.transform.localPosition = Utils.v3Zero;
			_effectfull.SetActive(true);
			_effectfull.GetComponent<ParticleSystem>().Simulate(0f, true, true);
			_effectfull.GetComponent<ParticleSystem>().Play();
			_effectfull.GetComponent<ParticleSystem>().enableEmission = true;
		}

		/// <summary>
		/// The trailer receives ShowParticleEffect as a callback, so the effects and sounds run
		/// when it invokes that callback.
		/// </summary>
		public void ShowCompleteEffect()
		{
			currentTrailer.ShowCompleteEffect(ShowParticleEffect);
		}

		private void ShowParticleEffect()
		{

			
			if(_effectfull == null)
			{
				_effectfull = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.eff_full_trailer_effect), Utils.v3Zero, Utils.defaultRotation);
				
			}
			_effectfull.transform.SetParent(this.gameObject.transform);
			_effectfull.transform.localPosition = Utils.v3Zero;
			_effectfull.SetActive(true);
			_effectfull.GetComponent<ParticleSystem>().Simulate(0f, true, true);
			_effectfull.GetComponent<ParticleSystem>().Play();
			_effectfull.GetComponent<ParticleSystem>().enableEmission = true;

			// Three fireworks are created on the first call only. The loop below reads indices 0
			// to 2 and relies on that count.
			if(_effectList.Count == 0)
			{
				for(int i = 0; i < 3; ++i)
				{
					GameObject firework = Instantiate(SingletonForGameObject<ResourceManager>.Instance.Get(E_Resource.eff_firework_style), Utils.v3Zero, Utils.defaultRotation);
					_effectList.Add(firework);
				}
			}

			for(int i = 0; i < 3; ++i)
			{
				GameObject effect = _effectList[i];
				effect.transform.SetParent(this.gameObject.transform);
				effect.transform.localPosition = GetPosition(i);
				effect.SetActive(true);
				effect.GetComponent<ParticleSystem>().Simulate(0f, true, true);
				effect.GetComponent<ParticleSystem>().Play();
				effect.GetComponent<ParticleSystem>().enableEmission = true;
			}

			// The background music is stopped here and is not restarted anywhere in this class.
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_level_combo_cheer);
			SingletonForGameObject<SoundManager>.Instance.bgm.Stop();
		}

		/// <summary>
		/// Throws a collect effect from the trailer's last furniture to the bottom progress icon
		/// and plays the collect sound.
		/// </summary>
		public void ShowTrailerGaugeFillEffect()
		{
			Vector3 itemPosition = SingletonForGameObject<LobbyUIManager>.Instance.uiBottomTrailerProgress.GetIconPos();
			SingletonForGameObject<CommonEffectManager>.Instance.AddCollectThrow(currentTrailer.GetLastFurnitureGlobalPosition(), itemPosition);
			SingletonForGameObject<SoundManager>.Instance.sfx.Play(E_SFX.st_sfx_lobby_collect);
		}

		/// <summary>
		/// Local offsets for the fireworks: a pair at x ±360 raised to y 100, and one centered at y
		/// -50. Any other index gives zero.
		/// </summary>
		private Vector3 GetPosition(int idx)
		{
			switch(idx)
			{
			case 0:
				return new Vector3(-360f, 100f);
			case 1:
				return new Vector3(0f, -50f);
			case 2:
				return new Vector3(360f, 100f);
			}
			return Utils.v3Zero;
		}
		
	}
}
