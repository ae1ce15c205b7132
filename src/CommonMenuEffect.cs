/*
 * Plays an open/close animation for a small menu: a click rotates an arrow and fades and slides a
 * set of buttons in or out, one after another. Awake sizes the tween arrays. The first Update
 * fills them from each button's TweenAlpha and TweenPosition components, sets their start values,
 * then turns itself off. OnClick flips the open state and plays every tween forward or in reverse.
 * The button delays are ordered so that buttons open first to last and close last to first.
 */
using UnityEngine;

public class CommonMenuEffect : MonoBehaviour {
	private bool m_bOpen = false;
	public float m_fAlpha;
	public float m_fStartPosX = 30f;
	public float m_fStartPosY = 30f;
	public float m_fEndPosX;
	public float m_fEndPosY;
	public float m_fStartDelay = 0.5f;
	public float m_fDurationAlpha = 0.3f;
	public float m_fDurationPosition = 0.5f;
	
	public Transform m_tfArrow;
	public Transform[] m_tfButton;	
	
	private TweenRotation m_tweenRotationArrow;
	private TweenAlpha[] m_tweenAlphaBtn;
	private TweenPosition[] m_tweenPositionBtn;
				
	/// <summary>
	/// The tween arrays get one slot per entry in m_tfButton and stay empty until the first Update
	/// fills them.
	/// </summary>
	void Awake () {
		m_tweenRotationArrow = m_tfArrow.GetComponent <TweenRotation>();
		m_tweenAlphaBtn = new TweenAlpha[m_tfButton.Length];
		m_tweenPositionBtn = new TweenPosition[m_tfButton.Length];
	}
	
	/// <summary>
	/// Runs on the first frame only, because it ends by disabling the component. Each button's
	/// slide is set relative to its local position at that moment. For example, a button at (10, 0)
	/// with start offset (30, 30) and end offset (0, 0) tweens from (40, 30) to (10, 0).
	/// </summary>
	void Update () {
		for (int i = 0; i < m_tfButton.Length; ++i) {
			m_tweenAlphaBtn[i] = m_tfButton[i].GetComponent <TweenAlpha>();
			m_tweenAlphaBtn[i].value = m_fAlpha;
			m_tweenAlphaBtn[i].duration = m_fDurationAlpha;
			
			m_tweenPositionBtn[i] = m_tfButton[i].GetComponent <TweenPosition>();
			m_tweenPositionBtn[i].from = new Vector3(m_tfButton[i].localPosition.x + m_fStartPosX, m_tfButton[i].localPosition.y + m_fStartPosY, m_tfButton[i].localPosition.z);
			m_tweenPositionBtn[i].to = new Vector3(m_tfButton[i].localPosition.x + m_fEndPosX, m_tfButton[i].localPosition.y + m_fEndPosY, m_tfButton[i].localPosition.z);
			// Moves the tween's current value to the start point, so a button is in its collapsed
			// state before it is first opened.
			m_tweenPositionBtn[i].value = m_tweenPositionBtn[i].from;
			m_tweenPositionBtn[i].duration = m_fDurationPosition;
		}
		this.enabled = false;
	}
	
	void OnClick () {
		m_bOpen = !m_bOpen;
		m_tweenRotationArrow.enabled = true;
		
		if (m_bOpen) {
			m_tweenRotationArrow.PlayForward();
			for (int i = 0; i < m_tfButton.Length; ++i) {
				// When opening, the delays rise with the index. With 3 buttons and a 0.5 step the
				// delays are 0, 0.5 and 1.0, so the first button moves first.
				m_tweenAlphaBtn[i].delay = m_fStartDelay * i;
				m_tweenPositionBtn[i].delay = m_fStartDelay * i;
				m_tweenAlphaBtn[i].enabled = true;
				m_tweenPositionBtn[i].enabled = true;
				m_tweenAlphaBtn[i].PlayForward();
				m_tweenPositionBtn[i].PlayForward();
			}
		} 
		else {
			m_tweenRotationArrow.PlayReverse();
			for (int i = 0; i < m_tfButton.Length; ++i) {
				// When closing, the delays are mirrored: 3 buttons with a 0.5 step get 1.0, 0.5
				// and 0, so the last button leaves first.
				m_tweenAlphaBtn[i].delay = m_fStartDelay * (m_tfButton.Length - 1 - i);
				m_tweenPositionBtn[i].delay = m_fStartDelay * (m_tfButton.Length - 1 - i);
				m_tweenAlphaBtn[i].enabled = true;
				m_tweenPositionBtn[i].enabled = true;
				m_tweenAlphaBtn[i].PlayReverse();
				m_tweenPositionBtn[i].PlayReverse();
			}
		}
		
	}
	
}
