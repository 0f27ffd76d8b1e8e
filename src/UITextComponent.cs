/*
 * Holds a UI Text with its RectTransform and an optional CanvasGroup. The GameObject constructor
 * needs a CanvasGroup on the object and makes it fully opaque; the other constructor leaves
 * SubCanvas null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
	public class UITextComponent
	{
		public Text Value;
		public RectTransform Rect;
		public CanvasGroup SubCanvas;
		

		public UITextComponent(Text value, RectTransform rect)
		{
			Value = value;
			Rect = rect;
		}

		public UITextComponent(GameObject obj)
		{
			Value = obj.GetComponent<Text>();
			Rect = obj.GetComponent<RectTransform>();
			SubCanvas = obj.GetComponent<CanvasGroup>();
			SubCanvas.alpha = 1;
		}
	}
}
