/*
 * Empty MonoBehaviour: it declares no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

public class SavedContents : MonoBehaviour
{
}
