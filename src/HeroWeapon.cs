/*
 * Calls Damage once per trigger contact on an object that has a fighter control or KaijinControl
 * and also an IDamage component.
 */
using UnityEngine;
[RequireComponent(typeof(Collider))]

public class HeroWeapon : MonoBehaviour
{
    private Collider col;

    void Awake()
    {
        col = GetComponent<Collider>();
    }

    void Start()
    {

    }

    void Update()
    {
        if (col == null)
        {
            col = GetComponent<Collider>();
        }
    }

    //攻撃が接触したら
    void OnTriggerEnter(Collider other)
    {
        // Checks this script's enabled flag; trigger contacts themselves occur only while the
        // weapon collider is enabled.
        if (this.enabled)
        {

            IDamage targetHp = other.GetComponent<IDamage>();

            ISENTOUINControl SENTOUINFlag = other.GetComponent<ISENTOUINControl>();
            KaijinControl KaijinFlag = null;
            // KaijinControl is looked up only when no fighter control is found.
            if (SENTOUINFlag == null)
            {
                KaijinFlag = other.GetComponent<KaijinControl>();
            }

            if (SENTOUINFlag != null || KaijinFlag != null)
            {

                if (targetHp != null)
                {
                    targetHp.Damage();
                }

                if (SENTOUINFlag != null)
                {
                    Debug.Log("戦闘員に攻撃が命中");
                }
            }
        }
        
    }

}
