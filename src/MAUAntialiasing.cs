/*
 * Applies one shared, static antialiasing setting to the required Antialiasing image effect on
 * this object, and switches bloom and ambient occlusion off below VeryHigh graphics quality. The
 * mode arrives through the AntialiasingType message. It is also read from the static antialiasMode
 * once the world is loaded, either straight away in Awake or through the MAUWorldInitialized
 * listener. A null mode disables the effect, while a value enables it and sets its mode. Bloom and
 * ambient occlusion are checked on every enable against the saved configuration.
 */
using UnityEngine;

[RequireComponent(typeof(UnityStandardAssets.ImageEffects.Antialiasing))]
public class MAUAntialiasing : MonoBehaviour
{
	/// <summary>
	/// When true, each OnEnable re-applies antialiasMode, so a change made to the static while this
	/// object was disabled takes effect when it is enabled again.
	/// </summary>
	public static bool antialiasDebugEnabled = false;

	/// <summary>
	/// Null means antialiasing off; the value is shared by every instance.
	/// </summary>
	public static System.Nullable<UnityStandardAssets.ImageEffects.AAMode> antialiasMode = null;

	private UnityStandardAssets.ImageEffects.Antialiasing antialiasingComponent;

	void Awake()
	{
		this.antialiasingComponent = this.GetComponent<UnityStandardAssets.ImageEffects.Antialiasing>();

		MAUMessaging.AddListener(GameEvent.AntialiasingType, OnAntialiasingType, false);
		if(!MAUWorld.isLoaded)
		{
			MAUMessaging.AddListener(GameEvent.MAUWorldInitialized, OnMAUWorldInitialized, true);
		}
		else
		{
			// The world is already loaded, so the stored mode is applied now rather than waiting
			// for an initialization event.
			OnAntialiasingType(GameEvent.AntialiasingType, new object[]{ antialiasMode });
		}

		// Fetched in Awake, which Unity runs before OnEnable, so UpdateMobileCameraEffects already
		// sees these references.
		this.bloomComponent = this.GetComponent<UnityStandardAssets.ImageEffects.Bloom>();
		this.ambientOcclusionComponent = this.GetComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>();
	}

	void OnDestroy()
	{
		MAUMessaging.RemoveListener(GameEvent.AntialiasingType, OnAntialiasingType);
	}
	
	void OnEnable()
	{
		if(MAUAntialiasing.antialiasDebugEnabled)
		{
			this.OnAntialiasingType(GameEvent.AntialiasingType, new object[]{ MAUAntialiasing.antialiasMode });
		}

		// Enable / disable effects according to mobile HW performance
		this.UpdateMobileCameraEffects();
	}

	bool OnAntialiasingType(GameEvent gameEvent, object[] param)
	{
		// Only a message with exactly one parameter is used; the cast to a nullable AAMode accepts
		// either a boxed AAMode or null.
		if(param != null && param.Length == 1  && this.antialiasingComponent != null)
		{
			System.Nullable<UnityStandardAssets.ImageEffects.AAMode> newMode = ((System.Nullable<UnityStandardAssets.ImageEffects.AAMode>)param[0]);
			if(!newMode.HasValue)
			{
				this.antialiasingComponent.enabled = false;
			}
			else
			{
				this.antialiasingComponent.enabled = true;
				this.antialiasingComponent.mode = newMode.Value;
			}
		}
		return false;
	}

	bool OnMAUWorldInitialized(GameEvent gameEvent, object[] param)
	{
		this.OnAntialiasingType(GameEvent.AntialiasingType, new object[]{ MAUAntialiasing.antialiasMode });
		return false;
	}

	private UnityStandardAssets.ImageEffects.Bloom bloomComponent;
	private UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion ambientOcclusionComponent;
	private void UpdateMobileCameraEffects()
	{
		if(MAUSavedGamesManager.Instance == null || MAUSavedGamesManager.Instance.config == null)
		{
			return;
		}
		MAUGraphicQuality graphicQuality = MAUSavedGamesManager.Instance.config.GetGraphicQuality();
		// Only effects that are currently enabled are touched, so this can turn one off but never
		// on; e.g. bloom enabled at High quality becomes disabled and stays so.
		if(this.bloomComponent != null && this.bloomComponent.enabled)
		{
			this.bloomComponent.enabled = graphicQuality == MAUGraphicQuality.VeryHigh;
		}
		if(this.ambientOcclusionComponent != null && this.ambientOcclusionComponent.enabled)
		{
			this.ambientOcclusionComponent.enabled = graphicQuality == MAUGraphicQuality.VeryHigh;
		}
	}
}
