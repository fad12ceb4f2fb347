using UnityEngine;

namespace Assets.FlowColor.Sources.ExtensionMethods
{
	public static class Texture2DExtensions
	{
		/// <summary>
		/// Multiplies each pixel's alpha by the alpha of the named atlas element stretched over the
		/// whole texture, so a circle mask gives a round avatar. Changes the texture and returns it;
		/// an element with no pixels of its own leaves the texture as it is.
		/// </summary>
		public static Texture2D ApplyMask(this Texture2D texture, string maskElement)
		{
			FAtlasElement mask = Futile.atlasManager.GetElementWithName(maskElement);
			Texture2D maskTexture = mask.texture as Texture2D;
			if (maskTexture == null)
			{
				return texture;
			}

			Rect maskRect = mask.sourceRect;
			int width = texture.width;
			int height = texture.height;
			Color[] pixels = texture.GetPixels();
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// The mask pixel under this pixel's centre.
					int maskX = (int)(maskRect.x + maskRect.width * (x + 0.5f) / width);
					int maskY = (int)(maskRect.y + maskRect.height * (y + 0.5f) / height);
					pixels[y * width + x].a *= maskTexture.GetPixel(maskX, maskY).a;
				}
			}
			texture.SetPixels(pixels);
			texture.Apply();

			return texture;
		}
	}
}
