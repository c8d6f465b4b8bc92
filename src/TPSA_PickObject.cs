using UnityEngine;

/// <summary>
/// Pick Object. Lets the player pick up this object while standing in its trigger.
/// </summary>
public class TPSA_PickObject	: MonoBehaviour
{
    public TPSA_Object.Type Type;
    public TPSA_PickPosition.Position PickPosition;
    public TPSA_BulletType.Type BulletType;


	/// <summary>
	/// The name of the object to show in game.
	/// </summary>
	public string Name = string.Empty;
	
	/// <summary>
	/// The Description of the object.
	/// </summary>
	public string Description = string.Empty;
	
	/// <summary>
	/// The object Quantity to add.
	/// </summary>
	public int Quantity = 1;
	
	/// <summary>
    /// The object texture resource.
    /// </summary>
    public Texture Texture;

	/// <summary>
    /// The object Id.
    /// </summary>
	public int Id;

	/// <summary>
	/// Show pickup message in screen.
	/// </summary>
	public bool ShowPickupMessage;	
	
	
	private TPSA_PlayerController tpc;
	
	void Start () 
	{				
	}
	
	/// <summary>
	/// Runs every physics step while inside, so the player keeps this as the pick object. When two
	/// triggers overlap, the last call wins.
	/// </summary>
	void OnTriggerStay (Collider colider) 
	{
		// Colliders without a player controller are ignored.
		tpc = colider.GetComponent<TPSA_PlayerController>();
		if (tpc != null)
		{			
			tpc.CanPickup = true;
			tpc.SetPickObject(this);						
		}
	}
		
		
	/// <summary>
	/// Leaving this trigger clears the player's pick object even if it is still inside another
	/// pickup.
	/// </summary>
	void OnTriggerExit (Collider colider) 
	{
		tpc = colider.GetComponent<TPSA_PlayerController>();
		if (tpc != null)
		{		
			tpc.CanPickup = false;
			tpc.SetPickObject(null);			
		}
	}
}
