/*
 * A path point whose speed the boat eases toward while heading to it.
 */
using UnityEngine;

public class RiverPathNode : MonoBehaviour 
{
	public	float	speed	;

	void	Start 			()							{}
	void	Update 			()							{}
}
