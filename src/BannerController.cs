/*
 * Shows one random banner sprite at start, and when tapped opens the link with the same index.
 */
using UnityEngine;
using UnityEngine.UI;


public class BannerController : MonoBehaviour {

	public Sprite[] banners;
	public string[] urls;

	public Image bannerIcon;

	private int setId;

	// Use this for initialization
	void Start () {
		// The integer Range excludes its maximum, so setId runs from 0 to Length-1; banners must
		// not be empty, and urls needs a matching entry for each banner.
		setId = UnityEngine.Random.Range (0, banners.Length);
		transform.GetChild (0).gameObject.SetActive (true);
		bannerIcon.sprite = banners [setId];
	}

	public void GoApp(){
		Application.OpenURL (urls [setId]);
	}
}
