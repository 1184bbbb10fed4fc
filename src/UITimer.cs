/*
 * Holds the label that shows the timer text.
 */
using UnityEngine;

public class UITimer : MonoBehaviour 
{
    public UILabel lblTimer;
}
