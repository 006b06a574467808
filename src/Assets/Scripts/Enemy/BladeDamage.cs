/*
 * Data-only component holding four Inspector-set floats for a blade, with no behaviour of its own.
 */
using UnityEngine;

public class BladeDamage : MonoBehaviour
{
  public float attackDamage;
  public float attackSpeed;
  public float playerSpeed;
  public float length;
}
