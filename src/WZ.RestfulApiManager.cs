/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using static NorvaLin.TTPTools;

public class WHRestfulApiManager : MonoBehaviour
{
}
