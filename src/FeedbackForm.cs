using UnityEngine;

public class FeedbackForm : MonoBehaviour {

}
