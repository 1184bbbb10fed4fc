// Stand-in for the iTween tweening library: MoveTo (to a position or along a path), ScaleTo,
// RotateTo, RotateAdd, FadeTo, ValueTo and ShakePosition, with Hash and Stop. Each call adds an
// iTween component to the target that runs over the player loop's game time in Update (after its
// delay), applies the eased values, sends `onstart` when it starts, `onupdate` each frame (ValueTo
// passes the current value) and `oncomplete` at the end, to `<callback>target` or the tweened object
// by SendMessage with `<callback>params`. A loop or ping-pong never ends: it sends `oncomplete` and
// `onstart` again for each leg and restarts after the delay. Keys are read case-insensitively, and
// whole or double numbers are taken as floats, as iTween does; callback parameters are passed on as
// they were given.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// This holds only part of iTween's ease types; a name it lacks, such as easeInOutCubic or
	/// spring, given as a string goes through readEnum, which logs an error and falls back to
	/// easeOutExpo, where iTween would use that ease.
	/// </summary>
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInQuart,
		easeInSine,
		easeOutSine,
		easeInExpo,
		easeOutExpo,
		linear,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	/// <summary>
	/// What iTween takes when a key is missing.
	/// </summary>
	static class Defaults
	{
		public const float time = 1f;
		public const float delay = 0f;
		public const EaseType easeType = EaseType.easeOutExpo;
		public const LoopType loopType = LoopType.none;
		public const bool isLocal = false;
	}

	// "move", "scale", "rotate", "color", "value", "shake"
	string type;
	// "to", "add", "position", or the kind of value ("float", "vector3", ...)
	string method;
	Hashtable tweenArguments;

	float time;
	float delay;
	EaseType easeType;
	LoopType loopType;
	bool isLocal;

	bool isRunning = false;
	bool waiting = true;
	bool loop = false;
	bool reverse = false;
	bool disposed = false;
	float delayLeft;
	float runningTime;
	float percentage;

	Vector3[] vector3s;
	Vector3[] pathPoints;
	UIRect[] fadeRects;
	float[] fadeFrom;
	float fadeTo;
	float[] floats;
	Color[] colors;

	// ---- the calls ----

	/// <summary>
	/// Key, value, key, value, ... as a Hashtable.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		int i = 0;
		while (i < args.Length - 1)
		{
			hashTable.Add(args[i], args[i + 1]);
			i += 2;
		}
		return hashTable;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		args["type"] = "move";
		args["method"] = args.Contains("path") ? "path" : "to";
		Launch(target, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		args["type"] = "scale";
		args["method"] = "to";
		Launch(target, args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		RotateTo(target, Hash("rotation", rotation, "time", time));
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		args["type"] = "rotate";
		args["method"] = "to";
		Launch(target, args);
	}

	public static void RotateAdd(GameObject target, Vector3 amount, float time)
	{
		RotateAdd(target, Hash("amount", amount, "time", time));
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		args["type"] = "rotate";
		args["method"] = "add";
		Launch(target, args);
	}

	/// <summary>
	/// Fades the alpha of the NGUI widgets and panels on the object and, unless includechildren is
	/// false, under it.
	/// </summary>
	public static void FadeTo(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		args["type"] = "color";
		args["method"] = "to";
		Launch(target, args);
	}

	/// <summary>
	/// Tweens a value from `from` to `to` (float, Vector2, Vector3 or Color) and hands it to
	/// `onupdate` each frame.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to"))
		{
			Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
			return;
		}
		args["type"] = "value";
		object from = args["from"];
		if (from is Vector2)
		{
			args["method"] = "vector2";
		}
		else if (from is Vector3)
		{
			args["method"] = "vector3";
		}
		else if (from is Color)
		{
			args["method"] = "color";
		}
		else if (from is float)
		{
			args["method"] = "float";
		}
		else
		{
			Debug.LogError("iTween Error: ValueTo() only works with interpolating Vector3s, Vector2s, floats and Colors!");
			return;
		}
		Launch(target, args);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		args["type"] = "shake";
		args["method"] = "position";
		Launch(target, args);
	}

	/// <summary>
	/// Stops and removes every tween on the object.
	/// </summary>
	public static void Stop(GameObject target)
	{
		iTween[] tweens = target.GetComponents<iTween>();
		foreach (iTween item in tweens)
		{
			item.Dispose();
		}
	}

	static void Launch(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogError("iTween Error: target is null.");
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.init(args);
	}

	/// <summary>
	/// Keys to lower case; whole and double numbers to floats, except the callbacks' parameters.
	/// </summary>
	static Hashtable CleanArgs(Hashtable args)
	{
		// iTween turns whole and double numbers into floats under every key, callback parameters
		// included; here keys ending in params keep their values as given.
		Hashtable cleaned = new Hashtable(args.Count);
		foreach (DictionaryEntry item in args)
		{
			string key = item.Key.ToString().ToLowerInvariant();
			object value = item.Value;
			if (!key.EndsWith("params"))
			{
				if (value is int)
				{
					value = (float)(int)value;
				}
				else if (value is double)
				{
					value = (float)(double)value;
				}
			}
			cleaned[key] = value;
		}
		return cleaned;
	}

	// ---- the component ----

	void init(Hashtable args)
	{
		tweenArguments = args;
		type = (string)args["type"];
		method = (string)args["method"];

		// Only the keys read here, in the Generate methods, in readTarget and in CallBack take
		// effect; iTween keys such as orienttopath, looktarget, ignoretimescale or space are
		// silently ignored here, though iTween acts on them.
		time = args.Contains("time") ? Convert.ToSingle(args["time"]) : Defaults.time;
		delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : Defaults.delay;
		loopType = args.Contains("looptype") ? readEnum(args["looptype"], Defaults.loopType) : Defaults.loopType;
		easeType = args.Contains("easetype") ? readEnum(args["easetype"], Defaults.easeType) : Defaults.easeType;
		isLocal = args.Contains("islocal") ? (bool)args["islocal"] : Defaults.isLocal;

		waiting = true;
		delayLeft = delay;
	}

	static T readEnum<T>(object value, T fallback) where T : struct
	{
		if (value is T)
		{
			return (T)value;
		}
		T parsed;
		if (value is string && Enum.TryParse<T>((string)value, true, out parsed))
		{
			return parsed;
		}
		Debug.LogError("iTween Error: unknown " + typeof(T).Name + " " + value);
		return fallback;
	}

	void Update()
	{
		if (disposed || tweenArguments == null)
		{
			return;
		}
		if (!isRunning)
		{
			if (!waiting)
			{
				return;
			}
			delayLeft -= Time.deltaTime;
			if (delayLeft > 0f)
			{
				return;
			}
			waiting = false;
			TweenStart();
			if (disposed)
			{
				return;
			}
		}

		if (!reverse)
		{
			if (percentage < 1f)
			{
				TweenUpdate();
			}
			else
			{
				TweenComplete();
			}
		}
		else
		{
			if (percentage > 0f)
			{
				TweenUpdate();
			}
			else
			{
				TweenComplete();
			}
		}
	}

	void TweenStart()
	{
		CallBack("onstart");
		if (!loop)
		{
			ConflictCheck();
			if (disposed)
			{
				return;
			}
			GenerateTargets();
		}
		isRunning = true;
	}

	void TweenUpdate()
	{
		Apply();
		CallBack("onupdate");
		UpdatePercentage();
	}

	void UpdatePercentage()
	{
		runningTime += Time.deltaTime;
		float done = time > 0f ? runningTime / time : 1f;
		percentage = reverse ? 1f - done : done;
	}

	void TweenComplete()
	{
		isRunning = false;
		percentage = percentage > 0.5f ? 1f : 0f;
		Apply();
		if (type == "value")
		{
			CallBack("onupdate");
		}
		if (loopType == LoopType.none)
		{
			Dispose();
		}
		else
		{
			TweenLoop();
		}
		CallBack("oncomplete");
	}

	void TweenLoop()
	{
		switch (loopType)
		{
			case LoopType.loop:
				percentage = 0f;
				runningTime = 0f;
				Apply();
				break;
			case LoopType.pingPong:
				reverse = !reverse;
				runningTime = 0f;
				break;
		}
		// The next leg starts after the delay again, without taking new start values.
		loop = true;
		waiting = true;
		delayLeft = delay;
		if (delayLeft <= 0f)
		{
			waiting = false;
			TweenStart();
		}
	}

	void Dispose()
	{
		disposed = true;
		isRunning = false;
		waiting = false;
		Destroy(this);
	}

	/// <summary>
	/// A tween of the same kind already running on the object gives way to the new one; an
	/// identical one keeps running and the new one is dropped.
	/// </summary>
	void ConflictCheck()
	{
		iTween[] tweens = GetComponents<iTween>();
		foreach (iTween item in tweens)
		{
			if (item == this || item.disposed)
			{
				continue;
			}
			if (item.type == "value")
			{
				return;
			}
			if (item.isRunning && item.type == type)
			{
				if (item.method != method)
				{
					return;
				}
				if (item.tweenArguments.Count != tweenArguments.Count)
				{
					item.Dispose();
					return;
				}
				foreach (DictionaryEntry currentProp in tweenArguments)
				{
					if (!item.tweenArguments.Contains(currentProp.Key) ||
						!Equals(item.tweenArguments[currentProp.Key], currentProp.Value))
					{
						item.Dispose();
						return;
					}
				}
				Dispose();
				return;
			}
		}
	}

	void CallBack(string callbackType)
	{
		if (!tweenArguments.Contains(callbackType))
		{
			return;
		}
		GameObject target = tweenArguments.Contains(callbackType + "target") ?
			(GameObject)tweenArguments[callbackType + "target"] : gameObject;
		object callback = tweenArguments[callbackType];
		if (callback is string)
		{
			target.SendMessage((string)callback, tweenArguments[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			Debug.LogError("iTween Error: Callback method references must be passed as a String!");
			Dispose();
		}
	}

	// ---- start and end values ----

	Vector3 currentPosition()
	{
		return isLocal ? transform.localPosition : transform.position;
	}

	void setPosition(Vector3 pos)
	{
		if (isLocal)
		{
			transform.localPosition = pos;
		}
		else
		{
			transform.position = pos;
		}
	}

	/// <summary>
	/// The Vector3 under the key, or the start with x, y, z replaced by those keys.
	/// </summary>
	Vector3 readTarget(string key, Vector3 start)
	{
		if (tweenArguments.Contains(key))
		{
			object v = tweenArguments[key];
			if (v is Transform)
			{
				Transform t = (Transform)v;
				return key == "position" ? (isLocal ? t.localPosition : t.position) : (key == "scale" ? t.localScale : t.rotation.eulerAngles);
			}
			return (Vector3)v;
		}
		Vector3 result = start;
		if (tweenArguments.Contains("x"))
		{
			result.x = Convert.ToSingle(tweenArguments["x"]);
		}
		if (tweenArguments.Contains("y"))
		{
			result.y = Convert.ToSingle(tweenArguments["y"]);
		}
		if (tweenArguments.Contains("z"))
		{
			result.z = Convert.ToSingle(tweenArguments["z"]);
		}
		return result;
	}

	/// <summary>
	/// Only moves call this; iTween also turns speed into a time for ScaleTo, RotateTo and
	/// RotateAdd, which here keep their time whatever speed says.
	/// </summary>
	void applySpeed(float distance)
	{
		if (tweenArguments.Contains("speed"))
		{
			time = distance / Convert.ToSingle(tweenArguments["speed"]);
		}
	}

	void GenerateTargets()
	{
		switch (type)
		{
			case "move":
				if (method == "path")
				{
					GenerateMoveToPathTargets();
				}
				else
				{
					vector3s = new Vector3[3];
					vector3s[0] = vector3s[1] = currentPosition();
					vector3s[1] = readTarget("position", vector3s[0]);
					applySpeed(Mathf.Abs(Vector3.Distance(vector3s[0], vector3s[1])));
				}
				break;
			case "scale":
				vector3s = new Vector3[3];
				vector3s[0] = transform.localScale;
				vector3s[1] = readTarget("scale", vector3s[0]);
				break;
			case "rotate":
				vector3s = new Vector3[5];
				if (method == "add")
				{
					vector3s[0] = vector3s[1] = vector3s[3] = transform.rotation.eulerAngles;
					vector3s[1] += readTarget("amount", Vector3.zero);
				}
				else
				{
					vector3s[0] = isLocal ? transform.localEulerAngles : transform.rotation.eulerAngles;
					Vector3 end = readTarget("rotation", vector3s[0]);
					// The end angles are taken the short way round from the start.
					vector3s[1] = new Vector3(clerp(vector3s[0].x, end.x, 1f), clerp(vector3s[0].y, end.y, 1f), clerp(vector3s[0].z, end.z, 1f));
				}
				break;
			case "color":
				GenerateFadeTargets();
				break;
			case "value":
				GenerateValueTargets();
				break;
			case "shake":
				vector3s = new Vector3[3];
				vector3s[0] = currentPosition();
				vector3s[1] = readTarget("amount", Vector3.zero);
				break;
		}
	}

	/// <summary>
	/// A Catmull-Rom path through the given points, from the current position first unless
	/// movetopath is false; its ends get mirrored control points.
	/// </summary>
	void GenerateMoveToPathTargets()
	{
		object path = tweenArguments["path"];
		Vector3[] suppliedPath;
		if (path is Transform[])
		{
			Transform[] transforms = (Transform[])path;
			suppliedPath = new Vector3[transforms.Length];
			for (int i = 0; i < transforms.Length; i++)
			{
				suppliedPath[i] = isLocal ? transforms[i].localPosition : transforms[i].position;
			}
		}
		else
		{
			suppliedPath = (Vector3[])((Vector3[])path).Clone();
		}

		Vector3 start = currentPosition();
		bool moveToPath = !tweenArguments.Contains("movetopath") || (bool)tweenArguments["movetopath"];
		// A path of one point has nothing to run along but the way from here.
		bool plotStart = start != suppliedPath[0] && (moveToPath || suppliedPath.Length < 2);

		int offset = plotStart ? 2 : 1;
		Vector3[] pts = new Vector3[suppliedPath.Length + offset + 1];
		if (plotStart)
		{
			pts[1] = start;
		}
		Array.Copy(suppliedPath, 0, pts, offset, suppliedPath.Length);
		if (pts.Length < 4)
		{
			// One point that is where the object already is: stay there.
			pts = new Vector3[] { suppliedPath[0], suppliedPath[0], suppliedPath[0], suppliedPath[0] };
		}
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[pts.Length - 1] = pts[pts.Length - 2] + (pts[pts.Length - 2] - pts[pts.Length - 3]);

		if (pts[1] == pts[pts.Length - 2])
		{
			// A closed path loops smoothly.
			pts[0] = pts[pts.Length - 3];
			pts[pts.Length - 1] = pts[2];
		}
		pathPoints = pts;

		if (tweenArguments.Contains("speed"))
		{
			// The length is the sum of the straight lines between the path points; iTween measures
			// along samples of the curve itself, so with speed the two can give different times.
			float length = 0f;
			for (int i = 1; i < pts.Length - 2; i++)
			{
				length += Vector3.Distance(pts[i], pts[i + 1]);
			}
			applySpeed(length);
		}
	}

	static Vector3 interpPath(Vector3[] pts, float t)
	{
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		float u = t * numSections - currPt;
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	/// <summary>
	/// iTween's FadeTo changes the alpha of renderer material colors; this sets only the alpha of
	/// UIRect components, so an object with no UIRect on it or under it changes nothing.
	/// </summary>
	void GenerateFadeTargets()
	{
		bool includeChildren = !tweenArguments.Contains("includechildren") || (bool)tweenArguments["includechildren"];
		fadeRects = includeChildren ? GetComponentsInChildren<UIRect>(true) : GetComponents<UIRect>();
		fadeFrom = new float[fadeRects.Length];
		for (int i = 0; i < fadeRects.Length; i++)
		{
			fadeFrom[i] = fadeRects[i].alpha;
		}
		if (tweenArguments.Contains("alpha"))
		{
			fadeTo = Convert.ToSingle(tweenArguments["alpha"]);
		}
		else if (tweenArguments.Contains("a"))
		{
			fadeTo = Convert.ToSingle(tweenArguments["a"]);
		}
		else
		{
			fadeTo = 0f;
		}
	}

	void GenerateValueTargets()
	{
		object from = tweenArguments["from"];
		object to = tweenArguments["to"];
		switch (method)
		{
			case "float":
				floats = new float[3];
				floats[0] = (float)from;
				floats[1] = Convert.ToSingle(to);
				break;
			case "vector2":
				vector3s = new Vector3[3];
				vector3s[0] = (Vector2)from;
				vector3s[1] = (Vector2)to;
				break;
			case "vector3":
				vector3s = new Vector3[3];
				vector3s[0] = (Vector3)from;
				vector3s[1] = (Vector3)to;
				break;
			case "color":
				colors = new Color[3];
				colors[0] = (Color)from;
				colors[1] = (Color)to;
				break;
		}
	}

	// ---- applying ----

	void Apply()
	{
		switch (type)
		{
			case "move":
				if (method == "path")
				{
					float t = ease(0f, 1f, percentage);
					setPosition(interpPath(pathPoints, Mathf.Clamp01(t)));
				}
				else
				{
					setPosition(easeVector(vector3s[0], vector3s[1], percentage));
				}
				break;
			case "scale":
				transform.localScale = easeVector(vector3s[0], vector3s[1], percentage);
				break;
			case "rotate":
				if (method == "add")
				{
					vector3s[2] = easeVector(vector3s[0], vector3s[1], percentage);
					// Turns by the step since the last frame about the object's own axes.
					transform.localRotation = transform.localRotation * Quaternion.Euler(vector3s[2] - vector3s[3]);
					vector3s[3] = vector3s[2];
				}
				else
				{
					vector3s[2] = easeVector(vector3s[0], vector3s[1], percentage);
					if (isLocal)
					{
						transform.localRotation = Quaternion.Euler(vector3s[2]);
					}
					else
					{
						transform.rotation = Quaternion.Euler(vector3s[2]);
					}
				}
				break;
			case "color":
				for (int i = 0; i < fadeRects.Length; i++)
				{
					if (fadeRects[i] != null)
					{
						fadeRects[i].alpha = ease(fadeFrom[i], fadeTo, percentage);
					}
				}
				break;
			case "value":
				ApplyValueTargets();
				break;
			case "shake":
				// Back to the start, then off by a random amount that shrinks to nothing at the end.
				setPosition(vector3s[0]);
				float diminishingControl = 1f - percentage;
				vector3s[2].x = UnityEngine.Random.Range(-vector3s[1].x * diminishingControl, vector3s[1].x * diminishingControl);
				vector3s[2].y = UnityEngine.Random.Range(-vector3s[1].y * diminishingControl, vector3s[1].y * diminishingControl);
				vector3s[2].z = UnityEngine.Random.Range(-vector3s[1].z * diminishingControl, vector3s[1].z * diminishingControl);
				setPosition(vector3s[0] + vector3s[2]);
				break;
		}
	}

	void ApplyValueTargets()
	{
		object value = null;
		switch (method)
		{
			case "float":
				floats[2] = ease(floats[0], floats[1], percentage);
				value = floats[2];
				break;
			case "vector2":
				vector3s[2] = easeVector(vector3s[0], vector3s[1], percentage);
				value = new Vector2(vector3s[2].x, vector3s[2].y);
				break;
			case "vector3":
				vector3s[2] = easeVector(vector3s[0], vector3s[1], percentage);
				value = vector3s[2];
				break;
			case "color":
				colors[2] = new Color(
					ease(colors[0].r, colors[1].r, percentage),
					ease(colors[0].g, colors[1].g, percentage),
					ease(colors[0].b, colors[1].b, percentage),
					ease(colors[0].a, colors[1].a, percentage));
				value = colors[2];
				break;
		}
		tweenArguments["onupdateparams"] = value;
	}

	Vector3 easeVector(Vector3 start, Vector3 end, float value)
	{
		return new Vector3(ease(start.x, end.x, value), ease(start.y, end.y, value), ease(start.z, end.z, value));
	}

	// ---- easing (Robert Penner's equations, as iTween has them) ----

	float ease(float start, float end, float value)
	{
		switch (easeType)
		{
			case EaseType.easeInQuad: return easeInQuad(start, end, value);
			case EaseType.easeOutQuad: return easeOutQuad(start, end, value);
			case EaseType.easeInOutQuad: return easeInOutQuad(start, end, value);
			case EaseType.easeInCubic: return easeInCubic(start, end, value);
			case EaseType.easeOutCubic: return easeOutCubic(start, end, value);
			case EaseType.easeInQuart: return easeInQuart(start, end, value);
			case EaseType.easeInSine: return easeInSine(start, end, value);
			case EaseType.easeOutSine: return easeOutSine(start, end, value);
			case EaseType.easeInExpo: return easeInExpo(start, end, value);
			case EaseType.easeOutExpo: return easeOutExpo(start, end, value);
			case EaseType.easeInBounce: return easeInBounce(start, end, value);
			case EaseType.easeOutBounce: return easeOutBounce(start, end, value);
			case EaseType.easeInOutBounce: return easeInOutBounce(start, end, value);
			case EaseType.easeInBack: return easeInBack(start, end, value);
			case EaseType.easeOutBack: return easeOutBack(start, end, value);
			default: return linear(start, end, value);
		}
	}

	static float linear(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value);
	}

	static float clerp(float start, float end, float value)
	{
		float min = 0.0f;
		float max = 360.0f;
		float half = Mathf.Abs((max - min) * 0.5f);
		float retval;
		float diff;
		if ((end - start) < -half)
		{
			diff = ((max - start) + end) * value;
			retval = start + diff;
		}
		else if ((end - start) > half)
		{
			diff = -((max - end) + start) * value;
			retval = start + diff;
		}
		else
		{
			retval = start + (end - start) * value;
		}
		return retval;
	}

	static float easeInQuad(float start, float end, float value)
	{
		end -= start;
		return end * value * value + start;
	}

	static float easeOutQuad(float start, float end, float value)
	{
		end -= start;
		return -end * value * (value - 2) + start;
	}

	static float easeInOutQuad(float start, float end, float value)
	{
		value /= .5f;
		end -= start;
		if (value < 1) return end * 0.5f * value * value + start;
		value--;
		return -end * 0.5f * (value * (value - 2) - 1) + start;
	}

	static float easeInCubic(float start, float end, float value)
	{
		end -= start;
		return end * value * value * value + start;
	}

	static float easeOutCubic(float start, float end, float value)
	{
		value--;
		end -= start;
		return end * (value * value * value + 1) + start;
	}

	static float easeInQuart(float start, float end, float value)
	{
		end -= start;
		return end * value * value * value * value + start;
	}

	static float easeInSine(float start, float end, float value)
	{
		end -= start;
		return -end * Mathf.Cos(value * (Mathf.PI * 0.5f)) + end + start;
	}

	static float easeOutSine(float start, float end, float value)
	{
		end -= start;
		return end * Mathf.Sin(value * (Mathf.PI * 0.5f)) + start;
	}

	static float easeInExpo(float start, float end, float value)
	{
		end -= start;
		return end * Mathf.Pow(2, 10 * (value - 1)) + start;
	}

	static float easeOutExpo(float start, float end, float value)
	{
		end -= start;
		return end * (-Mathf.Pow(2, -10 * value) + 1) + start;
	}

	static float easeInBounce(float start, float end, float value)
	{
		end -= start;
		float d = 1f;
		return end - easeOutBounce(0, end, d - value) + start;
	}

	static float easeOutBounce(float start, float end, float value)
	{
		value /= 1f;
		end -= start;
		if (value < (1 / 2.75f))
		{
			return end * (7.5625f * value * value) + start;
		}
		else if (value < (2 / 2.75f))
		{
			value -= (1.5f / 2.75f);
			return end * (7.5625f * (value) * value + .75f) + start;
		}
		else if (value < (2.5 / 2.75))
		{
			value -= (2.25f / 2.75f);
			return end * (7.5625f * (value) * value + .9375f) + start;
		}
		else
		{
			value -= (2.625f / 2.75f);
			return end * (7.5625f * (value) * value + .984375f) + start;
		}
	}

	static float easeInOutBounce(float start, float end, float value)
	{
		end -= start;
		float d = 1f;
		if (value < d * 0.5f) return easeInBounce(0, end, value * 2) * 0.5f + start;
		else return easeOutBounce(0, end, value * 2 - d) * 0.5f + end * 0.5f + start;
	}

	static float easeInBack(float start, float end, float value)
	{
		end -= start;
		value /= 1;
		float s = 1.70158f;
		return end * (value) * value * ((s + 1) * value - s) + start;
	}

	static float easeOutBack(float start, float end, float value)
	{
		float s = 1.70158f;
		end -= start;
		value = (value) - 1;
		return end * ((value) * value * ((s + 1) * value + s) + 1) + start;
	}
}
