/*
 * Plays a story as a sequence of StorySlide prefabs, one per iteration of the ShowSlides
 * coroutine, then loads the Preloader scene. For each slide after the first, the current screen is
 * captured onto a page mesh that Update curls away while the next slide is instantiated
 * underneath. ShowSlides sets camera zoom, shake and rotation state and waits for the voice-over,
 * and Update applies that camera state every frame unless camBlocked is set. Captions are swapped
 * at per-slide break times, and Skip cuts a slide short.
 */
#region

using UnityEngine;
using System.Collections;

#endregion

#region

#endregion

#region

#endregion

#region

#endregion

public class SlidesManager : MonoBehaviour
{
	#region Parameters

	[SerializeField]
	StorySlide[]
		slides;
	StorySlide
		currentSlide;

	[SerializeField]
	Camera
		mainCamera;
	[SerializeField]
	UILabel
		textLabel;

	[SerializeField]
	GameObject
		textTween;

	[SerializeField]
	PageCurl
		page;
	[SerializeField]
	Camera
		pageCamera;
	[SerializeField]
	Renderer
		pageRenderer;

	[SerializeField]
	bool
		isEpilog;

	float
		pageDelta = 0;
	/// <summary>
	/// Index into pageTurnSound, cycled so consecutive page turns use different clips.
	/// </summary>
	int	pageSoundIndex = 0;
	[SerializeField]
	AudioClip[]	pageTurnSound;

	public Transform skipbutton;

	Texture2D
		screenshotTexture;
	[SerializeField]
	Camera
		screenCamera;

	RenderTexture
		rendTexture;
	bool
		skip = false;

	bool
		isIPad = true;
	bool
		isOther = false;

	/// <summary>
	/// Flipped after each slide, so successive slides alternate between the component's own
	/// AudioSource and extraSource.
	/// </summary>
	bool
		isBasicAudio = true;
	[SerializeField]
	AudioSource
		extraSource;

	Vector3
	baseCameraPosition = Vector3.zero;
	Vector3
	newCamPosition = Vector3.zero;
	Vector3
	previousCamPosition = Vector3.zero;

	/// <summary>
	/// When true, Update leaves camera shake, rotation and zoom untouched; it is cleared while a
	/// slide is playing.
	/// </summary>
	bool
		camBlocked = true;
	bool
		camRotate = false;
	Quaternion
		originalCamRotation;
	bool
		camShake;
	float
		camShakeIntensity;
	bool
		camZoom = false;
	float
		camZoomTime = 0;
	float
		currentZoom = 0;
	float
		targetZoom = 0;
	float
		camZoomLength = 0;

	float
		camShakeTime;
	float
		camShakeTimer;

	Easer
		easer;

	bool
		switchPage = false;

	float
		skipTimer;
	#endregion

	#region Unity methods

	void Start()
	{
		originalCamRotation = mainCamera.transform.rotation;
	}

	/// <summary>
	/// Classifies the aspect ratio: within 0.1 of 1.77 (e.g. 1920/1080 = 1.778) is not 4:3, within
	/// 0.1 of 1.33 (e.g. 1024/768) is 4:3, anything else is marked as other.
	/// </summary>
	void Awake()
	{
		float r = (float)Screen.width / Screen.height;
		Debug.Log(" Ratio = " + r);
		if(Mathf.Abs(r-1.77f) < 0.1f)
		{
			isIPad = false;
			isOther = false;

		}else
			if(Mathf.Abs(r-1.33f) < 0.1f)
		{
			isIPad = true;
			isOther = false;
		}
		else
		{
			isOther = true;
			isIPad = false;
		}
		StartCoroutine(ShowSlides());
	}

	IEnumerator ShowSlides()
	{
		for(int slideId = 0; slideId < slides.Length; ++slideId)
		{
			AudioSource _source = null;
			if(isBasicAudio)
				_source = audio;
			else
				_source = extraSource;

			// Every slide after the first goes through the page-turn transition.
			if(currentSlide != null)
			{
				// In an epilog the caption is turned off from the third slide on and is not turned
				// back on here.
				if(isEpilog && slideId == 2)
				{
					textLabel.enabled = false;
				}
				if(skipbutton!=null)skipbutton.active = false;
				// ReadPixels needs the frame to be fully rendered, and the skip button is hidden
				// first so it is not in the captured image.
				yield return new WaitForEndOfFrame();
				screenshotTexture = new Texture2D(Screen.width, Screen.height);
				screenshotTexture.ReadPixels(new Rect(0.0f, 0.0f, Screen.width, Screen.height),0,0);
				screenshotTexture.Apply();
				pageRenderer.material.SetTexture("_MainTex",screenshotTexture);
				pageRenderer.material.SetColor("_Color",Color.white);
				if(skipbutton!=null)skipbutton.active = true;

				pageDelta = 0;
				page.calcAuto(pageDelta);
				pageCamera.enabled = true;

				Destroy(currentSlide.gameObject);
				currentSlide = Instantiate(slides[slideId]) as StorySlide;
				mainCamera.transform.position = currentSlide.Cam.transform.position;
				mainCamera.orthographicSize = currentSlide.Cam.orthographicSize;

				// Screens not classed as 4:3 get the slide scaled by 1.33 and the page mesh
				// widened to cover them.
				if(!isIPad)
				{
					currentSlide.transform.localScale = new Vector3(1.33f,1.33f,1.0f);

					pageCamera.transform.localPosition = new Vector3(0.91f,3.573951f,0.5f);
					page.transform.localScale = new Vector3(1.5f,1,1);
				}
				else if(isOther)
				{
					currentSlide.transform.localScale = new Vector3(1.1f,1.1f,1.0f);
					pageCamera.transform.localPosition = new Vector3(0.75f,3.573951f,0.5f);
					page.transform.localScale = new Vector3(1.4f,1,1);
				}


				if(currentSlide.Texts.Length > 0)
					textLabel.text = currentSlide.Texts[0];
				else
					textLabel.text = string.Empty;

				_source.clip = currentSlide.VoiceOver;
				yield return new WaitForEndOfFrame();
				if(pageTurnSound.Length > 0)
				{
					if(GameManager.Instance != null)
						NGUITools.PlaySound(pageTurnSound[pageSoundIndex], GameManager.Instance.Volume);
					else
						NGUITools.PlaySound(pageTurnSound[pageSoundIndex], 1);
					// With three sounds the order is 0, 1, 2, 0, and so on.
					pageSoundIndex = (pageSoundIndex + 1)%pageTurnSound.Length;
				}
				switchPage = true;
			}
			else
			{
				currentSlide = Instantiate(slides[slideId]) as StorySlide;
				if(!isIPad)
				{
					currentSlide.transform.localScale = new Vector3(1.33f,1.33f,1.0f);
					pageCamera.transform.localPosition = new Vector3(0.91f,3.573951f,0.5f);
					page.transform.localScale = new Vector3(1.5f,1,1);
				}
				else if(isOther)
				{
					currentSlide.transform.localScale = new Vector3(1.1f,1.1f,1.0f);
					pageCamera.transform.localPosition = new Vector3(0.75f,3.573951f,0.5f);
					page.transform.localScale = new Vector3(1.4f,1,1);
				}
				mainCamera.transform.position = currentSlide.Cam.transform.position;
				mainCamera.orthographicSize = currentSlide.Cam.orthographicSize;
			}



			baseCameraPosition = mainCamera.transform.position;

			// Zoom values in 1..2 shrink the orthographic size: with size 5, StartZoom 1.2 gives 4
			// and EndZoom 1.5 gives 2.5; a value of 1 keeps the slide's own size.
			currentZoom = mainCamera.orthographicSize * (2.0f - currentSlide.StartZoom);
			targetZoom = mainCamera.orthographicSize * (2.0f - currentSlide.EndZoom);
			mainCamera.orthographicSize = currentZoom;
			camBlocked = false;

			newCamPosition = baseCameraPosition;
			previousCamPosition = baseCameraPosition;

			if(currentSlide.ShakeCamera)
			{
				camShakeIntensity = currentSlide.ShakeIntensity;
				camShakeTime = currentSlide.ShakeTime;
				camShakeTimer = 0;
				easer = Ease.FromType(currentSlide.EasingType);
				camShake = true;
			}

			// Rotation reuses the shake intensity, time and easer fields.
			if(currentSlide.RotateCamera)
			{
				camShakeIntensity = currentSlide.ShakeIntensity;
				camShakeTime = currentSlide.ShakeTime;
				camShakeTimer = 0;
				easer = Ease.FromType(currentSlide.EasingType);
				camRotate = true;
			}

			yield return new WaitForEndOfFrame();

			if(currentSlide.Texts.Length > 0)
				textLabel.text = currentSlide.Texts[0];
			else
				textLabel.text = string.Empty;

			_source.clip = currentSlide.VoiceOver;
			NGUITools.PlayTweens(textTween);


			// After half a second the screenshot reference is dropped and unused assets and
			// garbage are collected so the texture can be freed.
			yield return new WaitForSeconds(0.5f);

			screenshotTexture = null;
			Resources.UnloadUnusedAssets();
			System.GC.Collect();

			if(currentSlide.VoiceOver != null)
			{
				if(GameManager.Instance != null)
					_source.volume = GameManager.Instance.Volume;

				_source.Play();

				// Every slide but the last waits 0.5 s less than its clip, e.g. an 8 s clip holds
				// the slide for 7.5 s.
				float _clipLength = _source.clip.length;
				if(slideId < slides.Length-1)
					_clipLength -= 0.5f;

				int textsNo = 1;
				if(currentSlide.Texts.Length > 0)
					textsNo = currentSlide.Texts.Length;

				// textDelta is never reset, so break times count from the start of the voice-over;
				// TextBreakTimes must have at least as many entries as Texts when there is more
				// than one caption.
				float textBreakTime = _clipLength;
				if(currentSlide.TextBreakTimes.Length >= 1)
					textBreakTime = currentSlide.TextBreakTimes[0];

				float textDelta = 0;
				int textId = 0;

				// The zoom runs over the same time the slide is held, so it reaches its target as
				// the slide ends.
				camZoomLength = _clipLength;
				camZoomTime = 0;
				camZoom = true;

				while(_clipLength > 0)
				{
					if(skip)
					{
						_source.Stop();
						break;
					}

					_clipLength -= Time.deltaTime;

					textDelta += Time.deltaTime;

					if(textDelta >= textBreakTime && textsNo > 1)
					{
						if(textId < currentSlide.Texts.Length-1)
						{
							textTween.GetComponentInChildren<UIWidget>().alpha = 0;
							textId++;
							textBreakTime = currentSlide.TextBreakTimes[textId];

							textLabel.text = currentSlide.Texts[textId];
							NGUITools.PlayTweens(textTween);
						}
					}
					yield return null;
				}
			}
			else
			{
				// Without a voice-over the zoom takes 2 s and the slide holds for 3 s, so it rests
				// at the target for the last second.
				camZoomLength = 2.0f;
				camZoomTime = 0;
				camZoom = true;

				yield return new WaitForSeconds(3.0f);
			}

			// camRotate is not cleared here; Update resets rotation when the next slide does not
			// rotate.
			camBlocked = true;
			camZoom = false;
			camShake = false;
			skip = false;
			isBasicAudio = !isBasicAudio;
			textTween.GetComponentInChildren<UIWidget>().alpha = 0;
		}
		Application.LoadLevel("Preloader");
	}

	void Update()
	{
		skipTimer += Time.deltaTime;
		if(switchPage)
		{
			// pageDelta rises 0.15 per second, so the curl takes about 3.3 s to reach 0.5, while
			// the tint reaches full grey at 0.25, after about 1.7 s.
			if(pageDelta < 0.5f)
			{
				pageDelta += Time.deltaTime * 0.15f;
				page.calcAuto(pageDelta);
				pageRenderer.material.SetColor("_Color",Color.Lerp(Color.white,new Color(0.2f,0.2f,0.2f,1),pageDelta*4));
			}
			else
			{
				if(pageCamera.enabled == true)
				{
					pageCamera.enabled = false;
					switchPage = false;
				}
			}
		}

		if(currentSlide != null)
		{
			if(!currentSlide.RotateCamera && camRotate)
			{
				camRotate = false;
				mainCamera.transform.rotation = originalCamRotation;
			}
		}

		if(camBlocked)
			return;

		// Every camShakeTime seconds a new random target within camShakeIntensity of the base
		// position is picked, and the camera eases toward it from where it was.
		if(camShake)
		{
			camShakeTimer += Time.deltaTime;
			if(camShakeTimer > camShakeTime)
			{
				camShakeTimer = 0;
				previousCamPosition = mainCamera.transform.position;
				newCamPosition = baseCameraPosition + Random.insideUnitSphere * camShakeIntensity;
			}
			mainCamera.transform.position = Vector3.Lerp(previousCamPosition, newCamPosition, easer(camShakeTimer/camShakeTime));
		}

		if(camRotate)
		{
			 newCamPosition = baseCameraPosition + new Vector3(0.4f,0,0) * camShakeIntensity;
			// Rotation is a fixed step per frame, so its speed depends on frame rate.
			mainCamera.transform.Rotate(new Vector3(0,0,-0.08f));
			mainCamera.transform.position =  Vector3.Lerp(previousCamPosition, newCamPosition, easer(camShakeTimer/camShakeTime));
		}


		if(camZoom)
		{
			// Mathf.Lerp clamps, so once camZoomTime passes 1 the size stays at targetZoom.
			camZoomTime += Time.deltaTime/camZoomLength;

			mainCamera.orthographicSize = Mathf.Lerp(currentZoom,targetZoom,camZoomTime);
		}
	}
	#endregion

	public void Skip()
	{
		// skipTimer counts from when the manager started and is never reset, so only skips in the
		// first 2 s are ignored.
		if(skipTimer < 2.0f)
		return;
		skip = true;
	}

	public void SkipAll()
	{
		Application.LoadLevel("Preloader");
	}
}
