/*
 * At Awake, gives the renderer's materials render queues by index, stopping at the shorter of the
 * two lists.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	[SerializeField]
	protected int[] m_queues = new int[]{3000};

	protected void Awake()
	{
		Material[] mats = renderer.materials;
		for (int i = 0; i < mats.Length && i < m_queues.Length; ++i)
		{
			mats[i].renderQueue = m_queues[i];
		}
	}
}
