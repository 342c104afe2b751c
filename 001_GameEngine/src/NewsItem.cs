/*
 * Renders one news entry inside the scroll list. SetNews fills the title, the localized date, the
 * content and a link label, places the link button under the content, computes the item height and
 * starts downloading the entry's image. The image coroutine scales the downloaded texture to a
 * fixed width of 5 while keeping its aspect ratio. Coroutines stop when a GameObject is
 * deactivated, so OnEnable starts the image step again for an item that already has its news set.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Globalization;

public class NewsItem : MonoBehaviour
{
	[SerializeField]
	private SimpleSprite _image;
	[SerializeField]
	private SpriteText _title;
	[SerializeField]
	private SpriteText _date;
	[SerializeField]
	private SpriteText _content;
	[SerializeField]
	private SpriteText _url;
	[SerializeField]
	private UIButton _linkButton;

	private float _height;

	private News _news;

	private WWW imageDownload;
	private Texture2D image;

	public float Height { get { return _height; } }

	public void SetNews(News news)
	{
		_news = news;
		
		_title.Text = _news.Title;
		// News dates are treated as UTC and shifted by the local offset, so 12:00 UTC becomes
		// 14:00 at UTC+2. The culture name comes from the language enum with the underscore
		// swapped for a hyphen, so en_US gives en-US.
		DateTime tempDate = _news.Date + (DateTime.Now - DateTime.UtcNow);
		_date.Text = tempDate.ToString("d",new CultureInfo(Translations.CurrentLanguage.ToString().Replace("_","-"))) + " " + tempDate.ToShortTimeString();
		_content.Text = _news.Content;
		// The validated url is written back into the News object, so GoToLink later reads the same
		// value. An empty result leaves the link label blank.
		_news.Url = Validation.ValidateUrl(_news.Url);
		if(!string.IsNullOrEmpty(_news.Url)) _url.Text = Translations.GetString(1804); else _url.Text = string.Empty;
		
		UpdateLinkButton();
		
		UpdateHeight();
		
		DownloadImage();
		if(imageDownload != null)
			StartCoroutine(UpdateImage());
	}

	private void UpdateLinkButton()
	{
		Vector3 pos = _content.transform.localPosition;
		// Places the button one line spacing below the bottom of the content text.
		pos.y -= GetTextHeight(_content) + (_content.characterSize * _content.lineSpacing);
		_linkButton.transform.localPosition = pos;
		float buttonHeight = _url.BaseHeight;
		// The collider is sized from the link text's width: its extent is 0.6 of that width, and
		// its center x works out to 0.6 × 0.6 × 1.4, about 0.5 of that width.
		float buttonWidth = _url.TotalWidth * (0.6f);
		float buttonX = (buttonWidth * (buttonWidth / _url.TotalWidth) * 1.4f);
		BoxCollider col = _linkButton.GetComponent<BoxCollider>();
		col.extents = new Vector3(buttonWidth,buttonHeight, 0.1f);
		col.center = new Vector3(buttonX, -(buttonHeight * (0.75f)), 0);
	}

	private void GoToLink()
	{
		if(_news.Url != null)
		{
			_url.SetColor(Color.gray);
			MainSupport.OpenURL(_news.Url);
		}
	}
	
	private void UpdateHeight()
	{
		_height = 0.0f;
		_height += GetTextHeight(_title);
		_height += GetSpaceBetween(_title, _date);
		_height += GetTextHeight(_date);
		_height += GetSpaceBetween(_date, _content);
		_height += GetTextHeight(_content);
		_height += GetSpaceBetween(_content, _url);
		_height += GetTextHeight(_url);

		// The height used is the world-space span from the title down to the bottom of the link
		// text. The image is then centred half that height below the item's origin.
		_height = _title.transform.position.y - _title.BottomRight.y - (_url.transform.position.y + _url.BottomRight.y);

		Vector3 pos = _image.transform.localPosition;
		pos.y = -0.5f * _height;
		_image.transform.localPosition = pos;
	}

	private float GetSpaceBetween(SpriteText above, SpriteText below)
	{
		float tempPos, tempHeight;
		tempPos = above.transform.position.y;
		tempHeight = tempPos - (GetTextHeight(above) / 2f);
		return tempHeight - below.transform.position.y;
	}

	private float GetTextHeight(SpriteText text)
	{
		// BottomRight.y is taken as the text's downward extent from its anchor, so its absolute
		// value serves as the text height.
		return Mathf.Abs(text.BottomRight.y);
	}
	
	private IEnumerator UpdateImage()
	{
		yield return imageDownload;

		try
		{
			if(string.IsNullOrEmpty(imageDownload.error))
			{
				Texture2D image = imageDownload.texture;
				if(image != null)
				{
					// For example, a 400×200 texture gives a multiplier of 0.5, so the sprite
					// becomes 5 wide and 2.5 high.
					float multiplier = (float)image.height / (float)image.width;
					_image.width = 5;
					_image.height = _image.width * multiplier;
					_image.SetTexture(image);
					_image.SetPixelDimensions(image.width, image.height);
					_image.SetLowerLeftPixel(0, image.height);
				}
				else
					Debug.LogWarning("Image downloaded but it was null.");
			}
			else
				Debug.LogWarning("Couldn't download image, error: " + imageDownload.error);
		}
		catch(Exception e)
		{
			Debug.LogError("UpdateImageCoroutine failed");
			do
			{
				Debug.LogError(e.ToString());
				e = e.InnerException;
			} while(e != null);
			// The exception and its whole inner chain are logged before rethrowing, which ends the
			// coroutine.
			throw;
		}
	}
	
	private void DownloadImage()
	{
		imageDownload = new WWW(_news.Image);
	}
	
	private void OnEnable()
	{
		if(_news != null)
		{
			if(imageDownload == null)
				DownloadImage();
			if(image == null)
				StartCoroutine(UpdateImage());
		}
	}
}
