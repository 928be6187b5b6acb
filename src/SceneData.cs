/*
 * Serializable record of a scene's path, flags, name and object; the full constructor takes the
 * name from the path's file part without ".unity".
 */
using UnityEngine;

[System.Serializable()]
public class SceneData
{
	[HideInInspector]
	public string path;
	public bool loaded;
	public bool active;
	[HideInInspector]
	public string name;
	[HideInInspector]
	public Object sceneObj;
	public SceneData(string path,bool loaded, bool active, Object sceneObj)
	{
		this.path = path;
		this.loaded = loaded;
		this.active = active;
		this.sceneObj = sceneObj;
		string[] namesList = path.Split('/');
		name = namesList[namesList.Length - 1].Replace(".unity", string.Empty);
	}
	public SceneData()
	{

	}

}
