using UnityEngine;

public class ImmortalBehaviour : MonoBehaviour {

    void Awake(){
        // Registers the owning object as soon as Unity wakes this component.
        ImmortalGameObjects.Get.add(gameObject);
	}

    void OnDestroy(){
        // Undoes the Awake registration when this component is destroyed.
        ImmortalGameObjects.Get.remove(gameObject);
    }
}
