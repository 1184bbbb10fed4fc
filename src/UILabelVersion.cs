/*
 * Shows the attached UILabel as "ver: <Application.version> (<build version>)". The build version
 * is read from the BuildVersion field of a JSON text asset named wzlzBuildInfo in Resources. A
 * parse failure is logged, and the version then falls back to "-1". Single quotes are stripped
 * from the result. wzlzBuildVersion is a lazily created singleton with no other members.
 */
using System;
using System.Collections;
using UnityEngine;

public class wzlzBuildVersion{
	public wzlzBuildVersion(){
	}
	
	public static wzlzBuildVersion mInst = null;
	public static wzlzBuildVersion Instance(){
		if(mInst == null){
			mInst = new wzlzBuildVersion();
		}
		
		return mInst;
	}
}

public class UILabelVersion : MonoBehaviour {
    const string KEY_WZLZ_BUILD_VERSION = "KEY_WZLZ_BUILD_VERSION";

	// Use this for initialization
	void Start () {
        if(gameObject != null)
        {
            UILabel label = gameObject.GetComponent<UILabel>();
            if(label!=null)
            {
                string appVersion = Application.version;
                label.text = "ver: " + appVersion + " ("+GetVersion()+")";
            }
        }
	}

    public string GetVersion()
    {
		string serializedData = Application.dataPath;
		TextAsset dwTextFile = Resources.Load("wzlzBuildInfo") as TextAsset;
		string buildInfo = dwTextFile.text;
		string version = "-1";
		
		try
		{
			Hashtable parseObj = buildInfo.hashtableFromJson();
			version = (string)parseObj["BuildVersion"];
		}
		catch(Exception e)
		{
			Debug.LogError(e);
		}

		version = version.Replace("'",string.Empty);
		
		return version;
    }
}
