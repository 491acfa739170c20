using UnityEngine;

/// <summary>
/// Collectable key: adds the key to the inventory, plays the pocket sound and removes the pickup.
/// </summary>
public class ColKey : Collectable
{
    public Key keyClass;    //instanciamos la clase llave en el inspector (para no duplicar codigo y estar todo ordenado)
    [SerializeField]
    private GameObject _goToActivate;

    public override void Collecting()
    {
        // Needs an object named Canvas with a Panel_Inventory child holding an Inventory.
        GameObject.Find("Canvas").transform.Find("Panel_Inventory").GetComponent<Inventory>().AddKey(keyClass);
        GameController.gameCtrl.pocketSound.PlaySound();
        KeyFound(objectName.name);
        if (_goToActivate != null)
        {
            if (!_goToActivate.activeSelf)
            {
                _goToActivate.SetActive(true);
            }
        }

        // Object 2 removes only this object; others remove the grandparent of objectName, the
        // whole pickup group.
        if (objectId != 2)
        {
            Debug.Log("Destroy :: " + objectName.transform.parent.gameObject.transform.parent.gameObject);
            Destroy(objectName.transform.parent.gameObject.transform.parent.gameObject); //Eliminamos el objeto
        }
        else
        {
            Debug.Log("Destroy :: " + gameObject);
            Destroy(gameObject); //Eliminamos el objeto
        }
    }
}
