/*
 * Inherits everything from Button and adds no members.
 */
using UnityEngine;

public class FloorButton : Button {
}
