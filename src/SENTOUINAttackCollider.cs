/*
 * Exposes the Collider on its own object, cached in Awake, and a root object assigned in the
 * Inspector, so NPCControl and PlayerControl can switch the attack collider on and off.
 */
using UnityEngine;

public class SENTOUINAttackCollider : MonoBehaviour
{
    [SerializeField]
    private GameObject RootObject;

    private Collider col;
    //初期化処理
    private void Awake()
    {
        col = GetComponent<Collider>();
    }

    //定常的に行う挙動
    void Update()
    {
        
    }

    //ルートのオブジェクトを返す
    public GameObject GetColliderRoot()
    {
        return RootObject;
    }

    public Collider GetCollider()
    {
        return col;
    }
}
