/*
 * Empty behaviour; Start and Update do nothing.
 */
using UnityEngine;

public class RoadStageGraphic : MonoBehaviour 
{

	void	Start 			(){}
	void	Update 			(){}
}
