/*
 * Wraps a GameObject's own active flag and can mirror every change onto a second object.
 */
using UnityEngine;

namespace DORLAVIA
{
	public class IsActiveComponent
	{
		GameObject m_Obj;
		GameObject m_Obj2;

		bool m_IsHave2;

		public bool Value
		{
			get => m_Obj.activeSelf;
			set
			{
				// Writes only when the value differs from the first object's state, and the second
				// object is set only then, so a second object that has drifted is not corrected.
				if (value != m_Obj.activeSelf)
				{
					m_Obj.SetActive(value);
					if (m_IsHave2)
					{
						m_Obj2.SetActive(value);
					}
				}
			}
		}

		public IsActiveComponent(GameObject obj, bool isActive)
		{
			m_Obj = obj;
			m_Obj.SetActive(isActive);
			m_IsHave2 = false;
		}

		public IsActiveComponent(GameObject obj, GameObject obj2, bool isActive)
		{
			m_Obj = obj;
			m_Obj2 = obj2;
			m_Obj.SetActive(isActive);
			m_Obj2.SetActive(isActive);
			m_IsHave2 = true;
		}

		/// <summary>
		/// The second object takes the first object's current state immediately.
		/// </summary>
		public void SetObj2(GameObject obj2)
		{
			m_Obj2 = obj2;
			m_Obj2.SetActive(m_Obj.activeSelf);
			m_IsHave2 = true;
		}
	}
}
