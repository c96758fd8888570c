// Stand-in for PageCurl, the page-curl render effect that SlidesManager turns pages with: nothing is drawn,
// the curl is kept. The effect can't be had here: see README, "Stand-ins".
using UnityEngine;

public class PageCurl : MonoBehaviour
{
	public float curl;

	public void calcAuto(float _curl)
	{
		curl = _curl;
	}
}
