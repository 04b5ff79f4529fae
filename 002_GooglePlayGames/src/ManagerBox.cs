/*
 * A single board box that switches between a "normal" and a "lit" child for selection and slides
 * its local position toward a stored target with iTween. Drop and rise times are read from
 * GameVariables in Start. When cleared, it moves the smoke emitter from GetBoxClearSmoke onto
 * itself, may spawn a score effect, leaves the board manager's list and destroys itself. Create
 * must run before Select, SetState*, HideBox or ShowBox, because it fills the child references
 * they use.
 */
using UnityEngine;

public class ManagerBox : MonoBehaviour
{
	GameObject m_NormalChild;
	GameObject m_LitChild;
	
	
	GameHelper			m_GameHelper;
	ManagerBoard		m_GameBoard;
	GameVariables		m_GameVar;
	 
	/// <summary>
	/// Stays -1 until SetTypeIndex is called.
	/// </summary>
	int m_BoxTextureIndex = -1;

	/// <summary>
	/// Create puts each new box here, and the next tween moves it from here to m_TargetPosition.
	/// </summary>
	Vector3 m_StartPosition = new Vector3(0,-150,0);
	Vector3 m_TargetPosition;
	float m_DropTime;
	float m_RiseTime;
	
	/// <summary>
	/// Select keeps this flag and the visible child in step.
	/// </summary>
	bool m_Selected;
	
	public int GetTypeIndex()
	{
		return m_BoxTextureIndex;
	}
	
	public void SetTypeIndex( int _type )
	{
		m_BoxTextureIndex = _type;
	}
	
	public Vector3 GetTargetPos()
	{
		return m_TargetPosition;
	}
	public void SetTargetPos( Vector3  _targetPos)
	{		
		m_TargetPosition = _targetPos;
	}
	
	public Vector3 GetPosition()
	{
		return transform.localPosition;
	}
	
	public void SetPosition( Vector3 _position)
	{		
		transform.localPosition = _position;
	}
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		// Durations are read once, so later changes in GameVariables do not reach an existing box;
		// m_GameBoard is needed by Remove and RemoveExtraBox.
		m_GameHelper = GameHelper.GetInstance ();
		m_GameVar = GameVariables.GetInstance ();
		
		m_GameBoard = m_GameVar.GetBoardManager();

		m_DropTime = GameVariables.GetInstance().GetBoxDropTime();
		m_RiseTime = GameVariables.GetInstance().GetBoxRiseTime();
		
	}
	
	public void BoxReset()
	{

		m_Selected = false;
		// Select sets the flag again and shows the normal child.
		Select(false);
	}
	 
	public void MoveBox()
	{
		// "islocal" makes the tween use localPosition, the same space as SetPosition and
		// GetPosition; RiseBox differs only in duration, and RiseNewBox also adds a start delay.
		iTween.MoveTo(gameObject, iTween.Hash("position", m_TargetPosition, "time", m_DropTime, "islocal", true ));		
	}
	public void RiseBox()
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", m_TargetPosition, "time", m_RiseTime, "islocal", true ));		
	}
	public void RiseNewBox( float _delay)
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", m_TargetPosition,"delay", _delay, "time", m_RiseTime, "islocal", true ));		
	}
	
	public void Remove( int _score  )
	{
		Vector3 t_FXpos = transform.position;
		/* Particle FX */
		GameVariables.GetInstance().GetBoxClearSmoke().transform.position = t_FXpos;
		GameVariables.GetInstance().GetBoxClearSmoke().particleEmitter.emit = true;
		
		// Only z is replaced, by the parent's local z plus the configured offset; x and y stay at
		// the box's world position.
		t_FXpos.z = GameVariables.GetInstance().GetBoxClearZOffSet() + transform.parent.localPosition.z;
		
		// Get small medium or large depending on how many boxes are cleared..
		GameObject t_boxFx;
		// Example: a score of 500 gives the large effect, 250 the medium one, and any other value,
		// such as 100, the small one.
		if (_score == 500)
		{
			t_boxFx = Instantiate(GameVariables.GetInstance().GetBoxClearPrefabLarge(),t_FXpos, Quaternion.identity ) as GameObject;
		}
		else if (_score == 250)
		{
			t_boxFx = Instantiate(GameVariables.GetInstance().GetBoxClearPrefabMedium(),t_FXpos, Quaternion.identity ) as GameObject;
		}
		else
		{
			t_boxFx = Instantiate(GameVariables.GetInstance().GetBoxClearPrefabSmall(),t_FXpos, Quaternion.identity ) as GameObject;
		}
		// Show score on canvas!!!
		Transform t_Points = t_boxFx.transform.FindChild("points/text_100");
		// If the effect has no points/text_100 child, it is shown without a number.
		if (t_Points) {
			t_Points.GetComponent<TextMesh>().text = _score.ToString();
		}
		
		// The box leaves the board list before Destroy, which takes effect at the end of the
		// frame.
		m_GameBoard.RemoveBoxFromList( this );
		/* Remove this Object */
		Destroy( gameObject );
	}
	
	public void RemoveExtraBox()
	{
		Vector3 t_FXpos = transform.position;
		/* Particle FX */
		GameVariables.GetInstance().GetBoxClearSmoke().transform.position = t_FXpos;
		GameVariables.GetInstance().GetBoxClearSmoke().particleEmitter.emit = true;
		
		
		m_GameBoard.RemoveBoxFromList( this );
		/* Remove this Object */
		Destroy( gameObject );
	}

	/// <summary>
	/// Unlike Remove and RemoveExtraBox, this does not call RemoveBoxFromList.
	/// </summary>
	public void RemoveBoxFromFX()
	{
		Vector3 t_FXpos = transform.position;
		/* Particle FX */
		GameVariables.GetInstance().GetBoxClearSmoke().transform.position = t_FXpos;
		GameVariables.GetInstance().GetBoxClearSmoke().particleEmitter.emit = true;
		
		/* Remove this Object */
		Destroy( gameObject );
	}

	
	void GetKids()
	{
		Transform t_child = transform.FindChild("normal");
		if ( null == t_child )
		{
			m_GameHelper.Error_Shutdown( "box has no normal kid" );
		}
		m_NormalChild = t_child.gameObject;
		
		t_child = transform.FindChild("lit");
		if ( null == t_child )
		{
			m_GameHelper.Error_Shutdown( "box has no lit kid" );
		}
		m_LitChild = t_child.gameObject;
	}
	
	/// <summary>
	/// GetKids must come first, since SetStateNormal uses the child references it sets.
	/// </summary>
	public void Create()
	{
		GetKids();
		SetStateNormal();
		SetPosition( m_StartPosition );
	}
	
	public void Select( bool _select )
	{
		m_Selected = _select;
		if ( m_Selected )
		{
			SetStateLit();
		}
		else
		{
			SetStateNormal();
		}
	}

	public void SetStateNormal()
	{
		// One child is deactivated before the other is activated, so exactly one state is visible.
		m_LitChild.SetActiveRecursively(false);
		m_NormalChild.SetActiveRecursively(true);
	}
	
	public void SetStateLit()
	{
		m_NormalChild.SetActiveRecursively(false);
		m_LitChild.SetActiveRecursively(true);
	}
	
	public void HideBox()
	{
		// Only the renderers are switched off, and the active states stay as they are, so the
		// selection look returns on ShowBox; pausing the tween freezes a box in mid-move.
		m_NormalChild.GetComponent<MeshRenderer>().enabled = false;
		m_LitChild.GetComponent<MeshRenderer>().enabled = false;
		
		iTween.Pause(gameObject);
	}

	public void ShowBox()
	{
		m_NormalChild.GetComponent<MeshRenderer>().enabled = true;
		m_LitChild.GetComponent<MeshRenderer>().enabled = true;		
		
		iTween.Resume(gameObject);
	}
}
