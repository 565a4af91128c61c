/*
 * Holds inspector-assigned materials, textures and font colours for blocks, walls, floor, snake
 * body and food, and exposes them through a static accessor. Awake registers the instance and sets
 * GPU instancing on the shared colour, snake body and food materials to whatever the device
 * supports.
 */
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
	public Material normalCubeMaterial;
	public Material furyCubeMaterial;

	public Material[] blockTopMaterial;
	//方块正面材质
	public Material[] blockTextMaterial;
	public Material blingMaterial;

	public Texture[] _blockTex;
	public Texture[] _blockDarkSideTex;
    public Texture[] _blockLightSideTex;

	//上方 通用的 material
	public Material _colorMaterial;
	
	//====材质
	public Material _snakeBodyMaterial;
	//====贴图
	public Texture _wallDarkTex;
	public Texture _wallLightTex;

	//暗色字体 color
	public Color[] _darkFontColor;
	//亮色字体 color
	public Color[] _lightFontColor;

	//地板贴图
	public Texture[] _floorTex;

	public Material _foodMaterial;
	private static MaterialManager instance = null;

	private void Awake()
	{
		// GetInstance returns null until this runs, and a later manager's Awake replaces the
		// reference.
		instance = this;

		if(_colorMaterial != null)
		{
			_colorMaterial.enableInstancing = SystemInfo.supportsInstancing;
		}

		if(_snakeBodyMaterial != null)
		{
			_snakeBodyMaterial.enableInstancing = SystemInfo.supportsInstancing;
		}

		if(_foodMaterial != null)
		{
			_foodMaterial.enableInstancing = SystemInfo.supportsInstancing;
		}		
	}

	public static MaterialManager GetInstance()
	{
		return instance;	
	}
}
