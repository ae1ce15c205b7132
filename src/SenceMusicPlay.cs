using UnityEngine;

public class SenceMusicPlay : MonoBehaviour {

    public AudioSource m_audio;



	// Use this for initialization
	void Start () {
        // The music source is optional; with none assigned the scene stays silent.
        if(m_audio != null)
            m_audio.Play();
	}
	
}
