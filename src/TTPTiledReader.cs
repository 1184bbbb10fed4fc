/*
 * Reads tile map JSON into TTPTiledMapData, its layers and its tilesets, and writes that data back
 * as JSON. TTPTiledJsonReader does all parsing in its constructor, and getMapData hands out the
 * result, which is null when any step threw. TTPTiledMapData.ToString rebuilds the same keys with
 * Hashtable and ArrayList for MiniJsonExtensions.toJson, so its output follows the layout the
 * reader expects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TTPTiledJsonReader 
{
	private TTPTiledMapData mapData;
	
	public TTPTiledJsonReader(string str)
	{
		parse(str);
	}
	
	private void parse(string str)
	{
		try{
			mapData = new TTPTiledMapData();
			Hashtable data = MiniJsonExtensions.hashtableFromJson(str);
			
			// Convert accepts whatever boxed numeric type the JSON parser produced; a missing key
			// yields null, which becomes 0 instead of throwing.
			mapData.tilewidth = System.Convert.ToInt32(data ["tilewidth"]);
			mapData.tileheight = System.Convert.ToInt32(data ["tileheight"]);
			mapData.width = System.Convert.ToInt32(data ["width"]);
			mapData.height = System.Convert.ToInt32(data ["height"]);
			mapData.version = System.Convert.ToInt32(data ["version"]);
			// Direct casts throw if the value has another type, while a missing key just leaves
			// null.
			mapData.properties = (Hashtable)data ["properties"];
			mapData.orientation = (string)data ["orientation"];
			
			//layer
			mapData.lstLayers = new List<TTPTiledMapLayer>();
			// A missing layers array leaves null here, and the foreach then throws into the catch
			// below.
			ArrayList layers = (ArrayList)data ["layers"];
			foreach(var layer in layers)
			{
				TTPTiledMapLayer mapLayer = new TTPTiledMapLayer();
				Hashtable info = (Hashtable)layer;
				mapLayer.name = (string)info ["name"];
				mapLayer.height = System.Convert.ToInt32(info["height"]);
				mapLayer.width = System.Convert.ToInt32(info["width"]);
				// A missing visible key reads as false and a missing opacity as 0.
				mapLayer.visible = System.Convert.ToBoolean(info["visible"]);
				mapLayer.opacity = System.Convert.ToSingle(info["opacity"]);
				mapLayer.type = (string)info["type"];
				mapLayer.lstData = new List<int>();
				mapLayer.x = System.Convert.ToInt32(info["x"]);
				mapLayer.y = System.Convert.ToInt32(info["y"]);
				
				ArrayList data2 = (ArrayList)info["data"];
				foreach(var data3 in data2)
				{
					int val3 = System.Convert.ToInt32(data3);
					mapLayer.lstData.Add(val3);
				}
				mapData.lstLayers.Add(mapLayer);
			}
			
			//tileset
			mapData.lstTilesets = new List<TTPTiledMapTileset>();
			ArrayList tilesets = (ArrayList)data ["tilesets"];
			foreach(var tileset in tilesets)
			{
				TTPTiledMapTileset mapTileset = new TTPTiledMapTileset();
				Hashtable info = (Hashtable)tileset;
				mapTileset.firstgid = System.Convert.ToInt32(info ["firstgid"]);
				mapTileset.image = (string)info["image"];
				mapTileset.imageheight = System.Convert.ToInt32(info["imageheight"]);
				mapTileset.imagewidth = System.Convert.ToInt32(info["imagewidth"]);
				mapTileset.tileheight = System.Convert.ToInt32(info["tileheight"]);
				mapTileset.tilewidth = System.Convert.ToInt32(info["tilewidth"]);
				mapTileset.margin = System.Convert.ToInt32(info["margin"]);
				mapTileset.name = (string)info["name"];
                mapTileset.spacing = System.Convert.ToInt32(info["spacing"]);
				mapTileset.properties = (Hashtable)info["properties"];	
				mapData.lstTilesets.Add(mapTileset);
			}
		}catch(System.Exception e)
		{
			// Any failure, such as casting a value of another JSON type, logs the exception and
			// discards the half-built map, so getMapData returns null.
			UnityEngine.Debug.LogException(e);	
			mapData = null;
		}
	}
	
	public TTPTiledMapData getMapData()
	{
		return mapData;
	}
}

/// <summary>
/// Plain holder filled by the reader; debug needs lstLayers and lstTilesets set, since it reads
/// their Count.
/// </summary>
public class TTPTiledMapData
{
	public  int tileheight;
	public int tilewidth;
	public int height;
	public int width;
	public string orientation;
	public int version;
	public Hashtable properties;
	public List<TTPTiledMapLayer> lstLayers;
	public List<TTPTiledMapTileset> lstTilesets;
	
	public  TTPTiledMapData()
	{
	}
	public void debug()
	{
		Debug.Log ("tileheight: " + tileheight);
		Debug.Log ("tilewidth: " + tilewidth);
		Debug.Log ("height: " + height);
		Debug.Log ("width: " + width);
		Debug.Log ("lstLayers.Count: " + lstLayers.Count);
		Debug.Log ("lstTilesets.Count: " + lstTilesets.Count);
	}
	
	/// <summary>
	/// Builds one Hashtable per level with the same keys parse reads, then serializes it; on any
	/// exception it logs and returns an empty string.
	/// </summary>
	public string ToString()
	{
		try{
			Hashtable data = new Hashtable();
			data ["tilewidth"] = tilewidth;
			data ["tileheight"] = tileheight;
			data ["width"] = width;
			data ["height"] = height;
			data ["version"] = version;
			data ["properties"] = properties;
			data ["orientation"] = orientation;
			
			
			ArrayList layers = new ArrayList();
			foreach(TTPTiledMapLayer layer in lstLayers)
			{
				Hashtable info = new Hashtable();
				info ["name"] = layer.name;
				info["height"] = layer.height;
				info["width"] = layer.width;
				info["visible"] = layer.visible;
				info["opacity"] = layer.opacity;
				info["type"] = layer.type;
				info["x"] = layer.x;
				info["y"] = layer.y;
				ArrayList data2 = new ArrayList();
				// Tile values are copied into an ArrayList, the container type parse reads them
				// from.
				foreach(int i in  layer.lstData)
				{
					data2.Add(i);
				}
				info["data"] = data2;
				layers.Add(info);
			}
			data["layers"] = layers;
			
			//tileset
			ArrayList tilesets = new ArrayList();
			foreach(var tileset in lstTilesets)
			{
				Hashtable info = new Hashtable();
				info ["firstgid"] = tileset.firstgid;
				info["image"] = tileset.image;
				info["imageheight"] = tileset.imageheight;
				info["imagewidth"] = tileset.imagewidth;
				info["tileheight"] = tileset.tileheight;
				info["tilewidth"] = tileset.tilewidth;
				info["margin"] = tileset.margin;
				info["name"] = tileset.name;
				info["properties"] = tileset.properties;	
				tilesets.Add(info);
			}
			data ["tilesets"] = tilesets;
			string json = MiniJsonExtensions.toJson(data);
			return json;
		}
		catch(System.Exception e)
		{
			Debug.LogError(e);
		}
		return string.Empty;
	}
}

/// <summary>
/// One layer as parsed; lstData holds its data array values in input order.
/// </summary>
public class TTPTiledMapLayer
{
	public string type;
	public string name;
	public int width;
	public int height;
	public float opacity;
	public bool visible;
	public int x;
	public int y;
	public List<int> lstData;
	
	public TTPTiledMapLayer()
	{
	}
}

/// <summary>
/// One tileset as parsed, each field taken from the JSON key of the same name.
/// </summary>
public class TTPTiledMapTileset
{
	public int firstgid;
	public string image;
	public string name;
	public int imageheight;
	public int imagewidth;
	public int tileheight;
	public int tilewidth;
	public int spacing;
	public int margin;
	public Hashtable properties;
	
	public TTPTiledMapTileset()
	{
	}
}
