/*
 * Right-aligned, non-live chat item that shows only an image name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageItemImage : AMessageItem
{
	public Text imageNameText;

	public void Init(CharacterModel charModel, string _time, string imageName)
	{
		base.Init(charModel, _time, AMessageItem.MessateItemAlignment.Right, false);
		this.imageNameText.text = imageName;
	}
}
