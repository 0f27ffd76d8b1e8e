/*
 * Builds a runtime panel for editing BallData. Start prepares the row prefab and clones one
 * labelled row per field. When an edit ends, the parsed value is written back through that field's
 * setter lambda.
 */
using System;

namespace DORLAVIA{
public class PanelEditData : UnityEngine.MonoBehaviour{
//=====================================
           //===inspector
[UnityEngine.SerializeField] BallData m_BallData  =null;
[UnityEngine.SerializeField] UnityEngine.GameObject m_Prefab  =null;

//===implementation
UnityEngine.RectTransform m_Rect;

private void                      Start(){PrefabHelper.SetUpPrefab(m_Prefab);
m_Rect = GetComponent<UnityEngine.RectTransform>();
// The int cast truncates toward zero, so typing 3.9 stores 3 balls.
CreateVariableEdit("NumberBalls", m_BallData.NumberBalls, (float f)=>{m_BallData.NumberBalls = (int)f;});
CreateVariableEdit("Speed", m_BallData.Speed, (float f)=>{m_BallData.Speed = f;});
}//fed

private void                      CreateVariableEdit(string label, float startValue, System.Action<float> OnEdit){
var obj = PrefabHelper.Clone(m_Prefab);
var rect = obj.GetComponent<UnityEngine.RectTransform>();
rect.SetParent(m_Rect);
rect.localScale = UnityEngine.Vector3.one;
var txt = obj.GetComponent<UnityEngine.UI.Text>();
txt.text = label;
// The prefab's first child must hold the InputField, and the root must hold the Text label.
var input = rect.GetChild(0).GetComponent<UnityEngine.UI.InputField>();
input.text = startValue.ToString();
// Parsed with the current culture's decimal separator; empty or non-numeric input changes nothing.
input.onEndEdit.AddListener((string s)=>{float f; if (float.TryParse(s, out f)) OnEdit.Invoke(f);});
}}}//endc
