using UnityEngine;
using UnityEngine.UI;

public class CreateThumbnails : MonoBehaviour {

	public GameObject ThumbnailPrefab;
	public Canvas ThumbnailLayout;

	private int i = 0;

	/*	Get Sprites From Resource folder Thumbnails.
	 * Make buttons with these Thumbnails
	 */ 
	void Start () {
		
		//Load all sprites
		Object[] Sprites = Resources.LoadAll("Thumbnails", typeof(Sprite));		
		// One button per sprite in Resources/Thumbnails. With no sprites the layout stays empty.
		foreach(Sprite ThumbnailSprite in Sprites){
			GameObject Thumbnail = Instantiate(ThumbnailPrefab);
			// Passing false keeps the prefab's local layout instead of its world position.
			Thumbnail.transform.SetParent(ThumbnailLayout.transform, false);
			Thumbnail.GetComponent<Button>().image.sprite = ThumbnailSprite;
		}

	}
	
	void Update () {	
	}

}
