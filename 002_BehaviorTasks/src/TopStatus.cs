/*
 * Panel with no behavior beyond the sliding and registration UIPanel provides.
 */
using UnityEngine;

public sealed class TopStatus : UIPanel
{
}
