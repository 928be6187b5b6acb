using UnityEngine;

public class ItemBase : MonoBehaviour {

    internal bool enemyUse;
    internal BaseChar owner;

    public GameObject activateWhenAsked;

	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Expects the item to be parented under a BaseChar, which it caches as owner. It also switches
    /// derived items to automatic use.
    /// </summary>
    public virtual void equipByEnemy() {
        this.enemyUse = true;
        owner = this.transform.parent.GetComponent<BaseChar>();
    }

	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Base does nothing; derived items apply their effect here.
    /// </summary>
    public virtual void activateItem(BaseDuty receiver) {

    }
}
