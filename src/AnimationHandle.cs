using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the Image on this object in (SetAnim(true)) or out (SetAnim(false)) at speed alpha per
/// second of unscaled time, so it also runs while the game is paused. revers is true while it
/// fades out.
/// </summary>
public class AnimationHandle : MonoBehaviour
{
	public float speed = 2f;
	public bool revers;

	bool play;
	Image image;

	void Awake()
	{
		image = GetComponent<Image>();
	}

	public void SetAnim(bool _in)
	{
		revers = !_in;
		play = true;
	}

	void Update()
	{
		if (!play)
			return;
		Color color = image.color;
		color.a = Mathf.Clamp01(color.a + (revers ? -speed : speed) * Time.unscaledDeltaTime);
		image.color = color;
		if (color.a <= 0 || color.a >= 1)
		{
			play = false;
			revers = false;
		}
	}
}
