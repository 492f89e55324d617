using UnityEngine;

/// <summary>
/// Has no members and carries no behaviour.
/// </summary>
public class Types {
	
}
