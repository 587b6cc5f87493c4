/*
 * Tags a calibration target with its reference type for saving.
 */
using UnityEngine;

public class ReferenceTarget : MonoBehaviour
{
    public ReferenceType referenceType;
}
