/*
 * Returns a map background texture from one of four theme arrays. Any theme level outside 1 to 4
 * falls back to theme 1.
 */
using UnityEngine;

public class TextureFactory : MonoBehaviour 
{
	public Texture[] MapBackGroundImage_Theam1;
	public Texture[] MapBackGroundImage_Theam2;
	public Texture[] MapBackGroundImage_Theam3;
	public Texture[] MapBackGroundImage_Theam4;

	void Awake()
	{
		DontDestroyOnLoad (this);
	}

	public Texture GetMapBackGroundImage( int themaLevel, int mapImageNumber )
	{
		Texture[] mapImage = null;
		switch( themaLevel )
		{
		case 1:
			mapImage = MapBackGroundImage_Theam1;
			break;
		case 2:
			mapImage = MapBackGroundImage_Theam2;
			break;
		case 3:
			mapImage = MapBackGroundImage_Theam3;
			break;
		case 4:
			mapImage = MapBackGroundImage_Theam4;
			break;
		default:
			mapImage = MapBackGroundImage_Theam1;
			break;
		}

		// mapImageNumber is not range-checked, so an index outside the chosen array throws
		// IndexOutOfRangeException.
		return mapImage[mapImageNumber];
	}

	
} // Class TextureFactory.
