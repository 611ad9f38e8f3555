/*
 * Declares an enum of four floor surfaces: metal, dirt, grass and mud.
 */
using UnityEngine;

public enum floors{
	metal,
	dirt,
	grass,
	mud
};
