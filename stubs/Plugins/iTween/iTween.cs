// Stand-in for the iTween animation plug-in: MoveTo, ScaleTo, RotateTo, ValueTo and
// ShakeRotation, with their arguments in a Hashtable (iTween.Hash). Each call adds an iTween
// component to the object, which after "delay" seconds ("onstart" sent then) moves the value over
// "time" seconds (or at "speed" units a second) along "easetype", in the frame loop on game time,
// sending "onupdate" each frame and "oncomplete" at the end, by name (SendMessage) to the
// "...target" object or else the object itself, with the "...params" value. Keys are read in any
// letter case, as iTween reads them.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutQuad, easeOutCubic, easeInOutSine, easeInExpo, easeOutExpo, linear }

	Hashtable mArgs;
	string mType;           // move, scale, rotate, value, shake
	float mTime = 1f;
	float mDelay;
	EaseType mEase = EaseType.easeOutExpo;
	bool mLocal;
	bool mStarted, mRunning;
	float mRunningTime, mPercentage;
	Vector3 mFrom, mTo;
	float mFromValue, mToValue;
	Vector3[] mPath;

	// Pairs of key and value into a Hashtable.
	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		Hashtable hashTable = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length - 1; i += 2) hashTable.Add(args[i], args[i + 1]);
		return hashTable;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }

	// To "position" (or along the points of "path"), in world space or, with "islocal", in the parent's.
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

	// To the local scale "scale".
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }

	// To the angles "rotation", each turning the short way round.
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }

	// A number from "from" to "to", handed to "onupdate" each frame; the object itself is not touched.
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }

	// Shakes the object's rotation by up to "amount" degrees, less and less, and puts it back.
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), "shake"); }

	static void Launch(GameObject target, Hashtable args, string type)
	{
		// Keys in lower case; whole and double numbers as floats.
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry item in args)
		{
			object v = item.Value;
			if (v is int i) v = (float)i;
			else if (v is double d) v = (float)d;
			clean[item.Key.ToString().ToLower()] = v;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.mArgs = clean;
		tween.mType = type;
		if (clean.Contains("time")) tween.mTime = (float)clean["time"];
		if (clean.Contains("delay")) tween.mDelay = (float)clean["delay"];
		if (clean.Contains("easetype")) tween.mEase = (EaseType)clean["easetype"];
		if (clean.Contains("islocal")) tween.mLocal = (bool)clean["islocal"];
	}

	void Start() { if (mDelay <= 0f) TweenStart(); }

	void Update()
	{
		if (!mStarted)
		{
			mDelay -= Time.deltaTime;
			if (mDelay > 0f) return;
			TweenStart();
		}
		if (!mRunning) return;
		if (mPercentage < 1f)
		{
			Apply();
			CallBack("onupdate");
			mRunningTime += Time.deltaTime;
			mPercentage = mRunningTime / mTime;
		}
		else TweenComplete();
	}

	void TweenStart()
	{
		mStarted = true;
		CallBack("onstart");
		if (!ConflictCheck()) return;
		GenerateTargets();
		mRunning = true;
	}

	void TweenComplete()
	{
		mRunning = false;
		mPercentage = 1f;
		Apply();
		if (mType == "value") CallBack("onupdate");
		Destroy(this);
		CallBack("oncomplete");
	}

	// A new tween of a kind ends a running one of the same kind on the object, unless both ask
	// for the same thing: then the new one gives way. A number tween on the object stops the check.
	bool ConflictCheck()
	{
		foreach (iTween item in GetComponents<iTween>())
		{
			if (item == this) continue;
			if (item.mType == "value") return true;
			if (!item.mRunning || item.mType != mType) continue;
			if (SameArgs(item.mArgs, mArgs)) { Dispose(); return false; }
			item.Dispose();
		}
		return true;
	}

	static bool SameArgs(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in b)
			if (!a.Contains(e.Key) || !Equals(a[e.Key], e.Value)) return false;
		return true;
	}

	void Dispose() { mRunning = false; Destroy(this); }

	void GenerateTargets()
	{
		Transform t = transform;
		switch (mType)
		{
			case "move":
				if (mArgs.Contains("path")) { GeneratePath(); break; }
				mFrom = mLocal ? t.localPosition : t.position;
				mTo = (Vector3)mArgs["position"];
				if (mArgs.Contains("speed")) mTime = Vector3.Distance(mFrom, mTo) / (float)mArgs["speed"];
				break;
			case "scale":
				mFrom = t.localScale;
				mTo = (Vector3)mArgs["scale"];
				if (mArgs.Contains("speed")) mTime = Vector3.Distance(mFrom, mTo) / (float)mArgs["speed"];
				break;
			case "rotate":
				mFrom = mLocal ? t.localEulerAngles : t.eulerAngles;
				mTo = (Vector3)mArgs["rotation"];
				mTo = new Vector3(Clerp(mFrom.x, mTo.x, 1f), Clerp(mFrom.y, mTo.y, 1f), Clerp(mFrom.z, mTo.z, 1f));
				if (mArgs.Contains("speed")) mTime = Vector3.Distance(mFrom, mTo) / (float)mArgs["speed"];
				break;
			case "value":
				mFromValue = (float)mArgs["from"];
				mToValue = (float)mArgs["to"];
				if (mArgs.Contains("speed")) mTime = Mathf.Abs(mFromValue - mToValue) / (float)mArgs["speed"];
				break;
			case "shake":
				mFrom = mLocal ? t.localEulerAngles : t.eulerAngles;
				mTo = (Vector3)mArgs["amount"];
				break;
		}
	}

	// The path's points with the object's own position in front (if it is not the first point
	// already) and a control point added at each end.
	void GeneratePath()
	{
		Vector3[] supplied = (Vector3[])mArgs["path"];
		Vector3 here = mLocal ? transform.localPosition : transform.position;
		bool plotStart = here != supplied[0];
		int offset = plotStart ? 2 : 1;
		mPath = new Vector3[supplied.Length + offset + 1];
		if (plotStart) mPath[1] = here;
		System.Array.Copy(supplied, 0, mPath, offset, supplied.Length);
		int n = mPath.Length;
		mPath[0] = mPath[1] + (mPath[1] - mPath[2]);
		mPath[n - 1] = mPath[n - 2] + (mPath[n - 2] - mPath[n - 3]);
		if (mArgs.Contains("speed"))
		{
			float length = 0f;
			Vector3 prev = Interp(0f);
			for (int i = 1; i <= (n - 2) * 20; i++)
			{
				Vector3 cur = Interp((float)i / ((n - 2) * 20));
				length += Vector3.Distance(prev, cur);
				prev = cur;
			}
			mTime = length / (float)mArgs["speed"];
		}
	}

	// The Catmull-Rom curve through the path's points, at 0..1 of its sections.
	Vector3 Interp(float t)
	{
		int numSections = mPath.Length - 3;
		int currPt = Mathf.Min((int)System.Math.Floor(t * numSections), numSections - 1);
		float u = t * numSections - currPt;
		Vector3 a = mPath[currPt], b = mPath[currPt + 1], c = mPath[currPt + 2], d = mPath[currPt + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	void Apply()
	{
		Transform t = transform;
		switch (mType)
		{
			case "move":
				Vector3 p = mPath != null ? Interp(Mathf.Clamp(Ease(0f, 1f, mPercentage), 0f, 1f)) : EaseVector();
				if (mLocal) t.localPosition = p; else t.position = p;
				break;
			case "scale":
				t.localScale = EaseVector();
				break;
			case "rotate":
				if (mLocal) t.localRotation = Quaternion.Euler(EaseVector());
				else t.rotation = Quaternion.Euler(EaseVector());
				break;
			case "value":
				mArgs["onupdateparams"] = Ease(mFromValue, mToValue, mPercentage);
				break;
			case "shake":
				if (mLocal) t.localEulerAngles = mFrom; else t.eulerAngles = mFrom;
				float left = 1f - mPercentage;
				t.Rotate(Random.Range(-mTo.x * left, mTo.x * left), Random.Range(-mTo.y * left, mTo.y * left), Random.Range(-mTo.z * left, mTo.z * left));
				break;
		}
	}

	Vector3 EaseVector()
	{
		return new Vector3(Ease(mFrom.x, mTo.x, mPercentage), Ease(mFrom.y, mTo.y, mPercentage), Ease(mFrom.z, mTo.z, mPercentage));
	}

	float Ease(float start, float end, float value)
	{
		switch (mEase)
		{
			case EaseType.linear: return Mathf.Lerp(start, end, value);
			case EaseType.easeOutQuad: end -= start; return -end * value * (value - 2f) + start;
			case EaseType.easeOutCubic: value--; end -= start; return end * (value * value * value + 1f) + start;
			case EaseType.easeInOutSine: end -= start; return -end * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1f) + start;
			case EaseType.easeInExpo: end -= start; return end * (float)System.Math.Pow(2.0, 10f * (value - 1f)) + start;
			default: end -= start; return end * (-(float)System.Math.Pow(2.0, -10f * value) + 1f) + start;
		}
	}

	// An angle from start toward end by the fraction value, the short way round the circle.
	static float Clerp(float start, float end, float value)
	{
		const float half = 180f;
		if ((end - start) < -half) return start + ((360f - start) + end) * value;
		if ((end - start) > half) return start - ((360f - end) + start) * value;
		return start + (end - start) * value;
	}

	void CallBack(string callbackType)
	{
		if (!mArgs.Contains(callbackType)) return;
		GameObject target = mArgs[callbackType + "target"] as GameObject ?? gameObject;
		if (mArgs[callbackType] is string method)
			target.SendMessage(method, mArgs[callbackType + "params"], SendMessageOptions.DontRequireReceiver);
	}
}
