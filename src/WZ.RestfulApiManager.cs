using UnityEngine;
using NorvaLin.TTPTools;

public class WHRestfulApiManager : MonoBehaviour
{
}
