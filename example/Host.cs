// The host's part of a run: frames at 1/60 s, the animation events a clip would send, and the player's touches.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Host
{
	public const float Frame = 1f / 60f;

	// Animator trigger (a trailing '*' matches a prefix when no entry above matched) -> the event its clip sends after that many seconds of the
	// animator's time, to the nearest object up from the animator that has a receiver.
	static readonly (string trigger, float delay, string method)[] s_Clips =
	{
		("Roar", 1f, "OnRoarCompleted"),
		("OpenChest", 0.05f, "OnOpenChest"),
		("SuperAttack", 0.3f, "UseSuperAttack"),
		("SuperAttack", 0.8f, "OnSuperAttackCompleted"),
		("Attack", 0.4f, "MeleeAttackHit"),
		("Chest_Open*", 1f, "OnChestOpened"),
		("Combo_Up", 0.8f, "OnAnimOver"),
		("fxTuto_OUT", 0.3f, "EventAnimEnd"),
		("fxTuto_*", 0f, null),
		("fx*", 0.5f, "EventAnimEnd"),
	};

	// A looping clip: while the animator's bool is on and the trigger that leaves it is not set, its event every that
	// many seconds of the animator's time.
	static readonly (string on, string off, float period, string method)[] s_Loops =
	{
		("Run", "Death", 0.3f, "OnFootstep"),
	};

	sealed class Pending
	{
		public Animator m_Animator;
		public GameObject m_Target;
		public string m_Method;
		public float m_Left;
	}

	static List<Pending> s_Pending = new List<Pending>();
	static Dictionary<Animator, int> s_Seen = new Dictionary<Animator, int>();
	static Dictionary<(Animator, string), float> s_Looped = new Dictionary<(Animator, string), float>();

	// Called for each event sent (target, method), e.g. to print it.
	public static Action<GameObject, string> OnEvent;

	public static void Reset()
	{
		s_Pending.Clear();
		s_Seen.Clear();
		s_Looped.Clear();
		s_Intros.Clear();
		AndroidJavaClass.calls.Clear();
		OnEvent = null;
	}

	// Steps frames; after each, the clips started by new animator triggers are scheduled and the due events sent.
	public static void Step(int frames = 1)
	{
		for (int i = 0; i < frames; i++)
		{
			EngineHost.Step(Frame);
			Animate();
		}
	}

	public static void Seconds(float seconds)
	{
		Step(Mathf.CeilToInt(seconds / Frame));
	}

	// The intro sequence's clip (its animator may be absent): it ends after this many real seconds.
	public const float IntroLength = 2f;
	static Dictionary<IntroSequence, float> s_Intros = new Dictionary<IntroSequence, float>();

	static void Animate()
	{
		// The Java plug-in's answers: the rate-this-app dialog is declined.
		foreach (AndroidJavaClass.Call call in AndroidJavaClass.calls.ToArray())
		{
			if (call.methodName == "CoreFunctionalities_ShowRateThisApp")
			{
				foreach (CoreFunctionalities core in UnityEngine.Object.FindObjectsOfType<CoreFunctionalities>())
				{
					Send(core.gameObject, "RateThisAppResult", "NO");
				}
			}
		}
		AndroidJavaClass.calls.Clear();
		foreach (IntroSequence intro in UnityEngine.Object.FindObjectsOfType<IntroSequence>())
		{
			float start;
			if (!s_Intros.TryGetValue(intro, out start))
			{
				s_Intros[intro] = Time.unscaledTime;
			}
			else if (Time.unscaledTime - start >= IntroLength)
			{
				s_Intros[intro] = float.MaxValue;
				Send(intro.gameObject, "OnSequenceOver");
			}
		}
		foreach (Animator anim in UnityEngine.Object.FindObjectsOfType<Animator>())
		{
			int seen;
			s_Seen.TryGetValue(anim, out seen);
			List<string> fired = anim.FiredTriggers;
			for (int i = seen; i < fired.Count; i++)
			{
				bool matched = false;
				foreach (var clip in s_Clips)
				{
					bool prefix = clip.trigger.EndsWith("*");
					if (prefix ? matched || !fired[i].StartsWith(clip.trigger.TrimEnd('*')) : fired[i] != clip.trigger)
					{
						continue;
					}
					matched = true;
					GameObject target = clip.method == null ? null : Receiver(anim.transform, clip.method);
					if (target != null)
					{
						s_Pending.Add(new Pending { m_Animator = anim, m_Target = target, m_Method = clip.method, m_Left = clip.delay });
					}
				}
			}
			s_Seen[anim] = fired.Count;
			foreach (var loop in s_Loops)
			{
				float played;
				s_Looped.TryGetValue((anim, loop.method), out played);
				played = anim.GetBool(loop.on) && !anim.IsTriggerSet(loop.off) ? played + Delta(anim) : 0f;
				if (played >= loop.period)
				{
					played -= loop.period;
					GameObject target = Receiver(anim.transform, loop.method);
					if (target != null)
					{
						Send(target, loop.method);
					}
				}
				s_Looped[(anim, loop.method)] = played;
			}
		}
		foreach (Pending p in s_Pending.ToArray())
		{
			if (p.m_Animator == null || !p.m_Target.activeInHierarchy)
			{
				s_Pending.Remove(p);
				continue;
			}
			p.m_Left -= Delta(p.m_Animator);
			if (p.m_Left <= 0f)
			{
				s_Pending.Remove(p);
				Send(p.m_Target, p.m_Method);
			}
		}
	}

	// The animator's time this frame.
	static float Delta(Animator anim)
	{
		return (anim.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * anim.speed;
	}

	static void Send(GameObject target, string method, object arg = null)
	{
		if (OnEvent != null)
		{
			OnEvent(target, method);
		}
		target.SendMessage(method, arg);
	}

	static GameObject Receiver(Transform t, string method)
	{
		for (; t != null; t = t.parent)
		{
			foreach (MonoBehaviour mb in t.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (mb.gameObject == t.gameObject && mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
				{
					return t.gameObject;
				}
			}
		}
		return null;
	}

	// ---- touches, delivered to the scene's FingerInput as the EventSystem would

	static PointerEventData Pointer(Vector2 position)
	{
		return new PointerEventData { button = PointerEventData.InputButton.Left, position = position, pressPosition = position };
	}

	public static void Tap(float x = 640f, float y = 360f)
	{
		FingerInput finger = GameplayScene.Finger;
		PointerEventData e = Pointer(new Vector2(x, y));
		finger.OnPointerDown(e);
		finger.OnPointerUp(e);
		finger.OnPointerClick(e);
	}

	// Presses at from, moves to to over the frames (stepping them), then releases.
	public static void Drag(Vector2 from, Vector2 to, int frames = 6)
	{
		PointerEventData e = Press(from);
		for (int i = 1; i <= frames; i++)
		{
			Move(e, Vector2.Lerp(from, to, (float)i / frames));
			Step();
		}
		Release(e);
	}

	// A finger down that starts a drag.
	public static PointerEventData Press(Vector2 at)
	{
		PointerEventData e = Pointer(at);
		GameplayScene.Finger.OnPointerDown(e);
		e.dragging = true;
		GameplayScene.Finger.OnBeginDrag(e);
		return e;
	}

	public static void Move(PointerEventData e, Vector2 to)
	{
		e.position = to;
		GameplayScene.Finger.OnDrag(e);
	}

	// The finger lifted: up, click (the same object was pressed), end of the drag.
	public static void Release(PointerEventData e)
	{
		GameplayScene.Finger.OnPointerUp(e);
		GameplayScene.Finger.OnPointerClick(e);
		GameplayScene.Finger.OnEndDrag(e);
	}

	public static void SwipeUp()
	{
		Drag(new Vector2(640f, 250f), new Vector2(650f, 450f), 6);
	}

	public static void SwipeRight()
	{
		Drag(new Vector2(400f, 360f), new Vector2(800f, 380f), 6);
	}
}
