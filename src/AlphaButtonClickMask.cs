/*
 * Makes a UI Image ignore clicks on its transparent pixels. The canvas raycaster calls
 * IsRaycastLocationValid, which maps the screen point into the sprite's texture and accepts it
 * only where alpha is above 0.1. Start checks that the texture can be read, because GetPixels32
 * throws otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaButtonClickMask : MonoBehaviour, ICanvasRaycastFilter {
	protected Image _image;

	// Use this for initialization
	public void Start () {
		_image = GetComponent<Image>();
		Texture2D tex = _image.sprite.texture;
		bool isError=false;
		if (tex != null) {
			try {
				tex.GetPixels32 ();
			} catch (UnityException e) {
				Debug.LogError (e.Message);
				isError = true;
			}
		} else {
			isError = true;
		}

		if (isError) {
			Debug.LogError("This script need an Image with a readbale Texture2D to work.");
		}
	}
		
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
		Vector2 localPositionWhereItWasClicked;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (_image.rectTransform, sp, eventCamera, out localPositionWhereItWasClicked);
		Vector2 deltaPivot = _image.rectTransform.pivot;
		// Adding the pivot turns the local point into a 0..1 fraction of the rect; for example,
		// pivot 0.5, width 200 and local x 50 give 0.75.
		Vector2 relativePositionWhereItWasClicked = new Vector2(deltaPivot.x + (localPositionWhereItWasClicked.x / _image.rectTransform.rect.width), deltaPivot.y + (localPositionWhereItWasClicked.y / _image.rectTransform.rect.height));

		Vector2 texCoordsWhereItWasClicked = new Vector2(
			_image.sprite.rect.x + relativePositionWhereItWasClicked.x * _image.sprite.rect.width,
			_image.sprite.rect.y + relativePositionWhereItWasClicked.y * _image.sprite.rect.height);

		// Dividing by the full texture size keeps the sample inside the sprite's region even when
		// the sprite is packed into a larger atlas texture.
		texCoordsWhereItWasClicked.x /= _image.sprite.texture.width;
		texCoordsWhereItWasClicked.y /= _image.sprite.texture.height;

		return _image.sprite.texture.GetPixelBilinear (texCoordsWhereItWasClicked.x, texCoordsWhereItWasClicked.y).a > 0.1f;
    }
}
