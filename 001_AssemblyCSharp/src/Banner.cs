/*
 * Pairs a banner image URL with its link; the constructor takes the link first.
 */
using UnityEngine;

public class Banner{
	public string imgUrl;
	public string url;

	public Banner(string url, string imgurl){
		imgUrl = imgurl;
		this.url = url;
	}
}
