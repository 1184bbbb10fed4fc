/*
 * An alert dialog type that adds nothing to DialogAlert's behaviour.
 */
using UnityEngine;

public class DialogSpeak : DialogAlert
{
}
