using UnityEngine;

[ExecuteInEditMode]
public class MAUPlayAnimInEditMode : MonoBehaviour {

	public AnimationClip m_Clip;
	public bool m_Play;
	public float m_Time = 0.1f;
	

	// Use this for initialization
	void Start () {
		// Start also runs in edit mode here, so the component switches itself off in both modes.
		this.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
