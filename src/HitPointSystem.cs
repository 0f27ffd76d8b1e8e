/*
 * Keeps hit points, score and break effects for obstacles. Damage lowers a HitPointComponent.
 * While HP stays above zero, the number text and the sprite tier are refreshed. At zero or below,
 * the text is hidden, the turn score is raised and a break or explosion effect plays. Scoring
 * escalates within a turn: m_ScoreTmp resets to 10 on NewTurn and grows by 10 after each break.
 * The running total is pushed out through OnRaiseScore and OnTotalScore. SetEffectConfig must run
 * before any break, score or explosion effect is shown.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

namespace DORLAVIA
{
    public class HitPointSystem
    {
        public Action<int> OnRaiseScore;
        public Action<int> OnTotalScore;
        /// <summary>
        /// This is the value of the next break in the current turn. It is 10, then 20, then 30, so
        /// three breaks in one turn add 60 to the total.
        /// </summary>
        private int m_ScoreTmp = 10;
        private int m_ScoreTotal = 0;
        private EffectConfig m_EffectConfig;
        public Mode GameMode;
        /// <summary>
        /// This value is never read in this class.
        /// </summary>
        public int BonusDam = 0;
        public HitPointSystem()
        {
        }
        public void SetEffectConfig(EffectConfig config)
        {
            m_EffectConfig = config;
        }
        public bool IsAlive(int objID)
        {
            int hp = Components.MapHitPoint.Get(objID).Value;
            return hp > 0;
        }
        /// <summary>
        /// Clears the total and resets the per-break value. Use it at the start of a game; NewTurn
        /// is for each turn.
        /// </summary>
        public void StartNew()
        {
            m_ScoreTotal = 0;
            NewTurn();
        }
        public void NewTurn()
        {
            m_ScoreTmp = 10;
        }
        /// <summary>
        /// This sets HP directly without scoring. A value of zero or less only hides the text and
        /// plays no break effect.
        /// </summary>
        public void SetHP(int objID, int value)
        {
            HitPointComponent hpComp = Components.MapHitPoint.Get(objID);
            hpComp.Value = value;
            if (value > 0)
            {
                UpdateText(objID, value);
                UpdateSprite(objID, hpComp);
            }
            else
            {
                DisableText(objID);
            }
        }
        /// <summary>
        /// HP is not clamped, so 5 HP hit for 8 becomes -3. Any result of 0 or less takes the break
        /// path: hide the text, score, then play the effect.
        /// </summary>
        public void TakeDamage(int objID, int damage)
        {
            HitPointComponent hpComp = Components.MapHitPoint.Get(objID);
            hpComp.Value -= damage;
            if (hpComp.Value > 0)
            {
                UpdateText(objID, hpComp.Value);
                UpdateSprite(objID, hpComp);
            }
            else
            {
                DisableText(objID);
                RaiseScore(objID);
                ShowBreakFX(objID, hpComp);
            }
        }
        public void TakeDamageByPercent(int objID, float percent)
        {
            HitPointComponent hpComp = Components.MapHitPoint.Get(objID);
            // The fraction is applied to current HP and floored. For example, 7 HP at 0.5 gives
            // floor(3.5) = 3, and a percent of 1 always leaves 0, which breaks the obstacle.
            hpComp.Value = Mathf.FloorToInt(hpComp.Value * (1 - percent));
            if (hpComp.Value > 0)
            {
                UpdateText(objID, hpComp.Value);
                UpdateSprite(objID, hpComp);
            }
            else
            {
                DisableText(objID);
                RaiseScore(objID);
                ShowBreakFX(objID, hpComp);
            }
        }
        /// <summary>
        /// Picks one of at least 11 sprites by HP tier. Below 20 uses index 0. From 20 to 99 uses
        /// HP/10 - 1, so 45 gives 3 and 99 gives 8. From 100 to 150 uses index 9, and above 150
        /// uses index 10. It does nothing if the obstacle has no sprite data or renderer.
        /// </summary>
        public void UpdateSprite(int objID, HitPointComponent hpComp)
        {
            SpriteHitPointData spriteHp = hpComp.SpriteHp;
            if (spriteHp == null) return;
            SpriteRenderer renderer = hpComp.Renderer;
            if (renderer == null) return;
            Sprite[] sprites = spriteHp.sprites;
            Sprite sprite = sprites[0];

            if (hpComp.Value < 20)
            {
                sprite = sprites[0];
            }
            else if (hpComp.Value < 100)
            {
                sprite = sprites[hpComp.Value / 10 - 1];
            }
            else if (hpComp.Value <= 150)
            {
                sprite = sprites[9];
            }
            else
            {
                sprite = sprites[10];
            }
            // The sprite is assigned only when the tier changes. A shadow, if present, is kept on
            // the same sprite.
            if (sprite != renderer.sprite)
            {
                renderer.sprite = sprite;
                if (Components.MapShadow.IsContain(objID))
                {
                    ShadowComponent sdComp = Components.MapShadow.Get(objID);
                    sdComp.Renderer.sprite = sprite;
                }
            }
        }
        /// <summary>
        /// Explosive obstacles play their directional explosion instead of the generic brick-break
        /// particles.
        /// </summary>
        private void ShowBreakFX(int obsObjID, HitPointComponent hitPoint)
        {
            if (Components.MapExplose.IsContain(obsObjID))
            {
                Explose(obsObjID);
            }
            else
            {
                Transform tf = Components.MapTransform.Get(obsObjID).Value;
                GameObject fx = PrefabHelper.Clone(m_EffectConfig.BrickBreak);
                fx.SetActive(true);
                fx.transform.position = tf.position;
                ParticleAutoDestroy pad = fx.GetComponent<ParticleAutoDestroy>();
                pad.StartRunning();
            }
        }
        private void UpdateText(int objID, int curHp)
        {
            Text text = Components.MapText.Get(objID).Value;
            text.text = StringHelper.GetNumber(curHp);
        }
        /// <summary>
        /// Each branch clones its effect prefab and stores it in ObjFX, so ClearAllObstacle can
        /// destroy it later. Vertical effects take only the obstacle's x, and horizontal effects
        /// only its y, so the beam spans the board; child 1 is centred on the obstacle. For Both,
        /// child 0 is the horizontal arm, child 1 the vertical arm and child 2 the centre. Around
        /// is placed exactly at the obstacle.
        /// </summary>
        private void Explose(int obsObjID)
        {
            ExploseComponent expComp = Components.MapExplose.Get(obsObjID);
            GameObject vObj = expComp.ObjV;
            GameObject hObj = expComp.ObjH;
            GameObject aObj = expComp.ObjA;
            Transform vTrans = expComp.TransV;
            Transform hTrans = expComp.TransH;
            Transform aTrans = expComp.TransA;
            Tweener vTween = expComp.TweenV;
            Tweener hTween = expComp.TweenH;
            Tweener aTween = expComp.TweenA;

            Vector3 expPos = Components.MapTransform.Get(obsObjID).Value.position;
            if (expComp.Type == LaserType.Vertical)
            {
                GameObject fxV = PrefabHelper.Clone(m_EffectConfig.ExploseV);
                expComp.ObjFX = fxV;
                fxV.SetActive(true);
                TransformHelper.SetX(fxV.transform, expPos.x);
                Transform sub = fxV.transform.GetChild(1);
                sub.position = expPos;
                ParticleSystem parSys = fxV.GetComponent<ParticleSystem>();
                parSys.Play();
            }
            if (expComp.Type == LaserType.Horizontal)
            {
                GameObject fxH = PrefabHelper.Clone(m_EffectConfig.ExploseH);
                expComp.ObjFX = fxH;
                fxH.SetActive(true);
                TransformHelper.SetY(fxH.transform, expPos.y);
                Transform sub = fxH.transform.GetChild(1);
                sub.position = expPos;
                ParticleSystem parSys = fxH.GetComponent<ParticleSystem>();
                parSys.Play();
            }
            if (expComp.Type == LaserType.Both)
            {
                GameObject fxHV = PrefabHelper.Clone(m_EffectConfig.ExploseHV);
                expComp.ObjFX = fxHV;
                fxHV.SetActive(true);
                Transform h = fxHV.transform.GetChild(0);
                Transform v = fxHV.transform.GetChild(1);
                TransformHelper.SetX(v, expPos.x);
                TransformHelper.SetY(h, expPos.y);
                Transform sub = fxHV.transform.GetChild(2);
                sub.position = expPos;
                ParticleSystem parSys = fxHV.GetComponent<ParticleSystem>();
                parSys.Play();
            }
            if (expComp.Type == LaserType.Around)
            {
                GameObject fxA = PrefabHelper.Clone(m_EffectConfig.ExploseA);
                expComp.ObjFX = fxA;
                fxA.SetActive(true);
                fxA.transform.position = expPos;
                ParticleSystem parSys = fxA.GetComponent<ParticleSystem>();
                parSys.Play();
            }
        }
        /// <summary>
        /// The text is hidden by zeroing the CanvasGroup alpha rather than deactivating it, so
        /// EnableText can restore it by setting alpha back to 1.
        /// </summary>
        public void DisableText(int objID)
        {
            CanvasGroup subCanvas = Components.MapText.Get(objID).SubCanvas;
            subCanvas.alpha = 0;
        }
        public void EnableText(int objID)
        {
            CanvasGroup subCanvas = Components.MapText.Get(objID).SubCanvas;
            subCanvas.alpha = 1f;
        }
        /// <summary>
        /// This counts objects with hit points whose IsDisable flag is false.
        /// </summary>
        public int GetCountObstacleRemain()
        {
            int res = 0;
            foreach(int objID in Components.MapHitPoint.GetArrayObjID())
            {
                bool isDisable = Components.MapIsDisable.Get(objID).Value;
                if (isDisable) continue;
                res++;
            };
            return res;
        }
        /// <summary>
        /// The current per-break value is added to the total, both callbacks are raised, and in
        /// modes other than Classic a floating score shows. The value then rises by 10 for the next
        /// break in the same turn.
        /// </summary>
        private void RaiseScore(int objID)
        {
            m_ScoreTotal += m_ScoreTmp;
            if (OnRaiseScore != null)
            {
                OnRaiseScore(m_ScoreTmp);
            }
            if(OnTotalScore != null)
            {
                OnTotalScore(m_ScoreTotal);
            }
            if (GameMode != Mode.Classic)
            {
                ScoreFx(objID, m_ScoreTmp);
            }
            m_ScoreTmp += 10;
        }
        private void ScoreFx(int objID, int score)
        {
            GameObject fx = PrefabHelper.Clone(m_EffectConfig.ScoreFxPrefab);
            fx.SetActive(true);
            Transform tf = fx.transform;
            TextMesh fxTxt = fx.GetComponent<TextMesh>();
            fxTxt.text = StringHelper.GetNumber(score);
            Vector3 scorePos = Components.MapTransform.Get(objID).Value.position;
            tf.SetParent(m_EffectConfig.ScoreFxParent.transform);
            tf.position = scorePos;
            Color c = fxTxt.color;
            c.a = 0.8f;
            fxTxt.color = c;
            // The popup starts squashed to zero width at 0.8 alpha. Over ScoreFxTime it scales to
            // full size, fades to zero and rises by ScoreYPosDes, all joined in parallel. The
            // callback appended afterwards destroys it.
            tf.localScale = new Vector3(0, 1, 1);
            Sequence seq = DOTween.Sequence();
            seq.Append(tf.DOScale(Vector3.one, m_EffectConfig.ScoreFxTime)
                        .SetEase(m_EffectConfig.ScoreFxCurve));
            seq.Join(DOTween.ToAlpha(() => fxTxt.color, x => fxTxt.color = x, 0, m_EffectConfig.ScoreFxTime));
            float scoreY = tf.position.y + m_EffectConfig.ScoreYPosDes;
            seq.Join(tf.DOMoveY(scoreY, m_EffectConfig.ScoreFxTime))
               .AppendCallback(() =>
                {
                    PrefabHelper.Destroy(fx);
                });
            seq.Play();
        }
        /// <summary>
        /// Converts a world point to screen space with the main camera, then to a local point
        /// inside the parent RectTransform, and resets the scale to 1. The parent must be a
        /// RectTransform.
        /// </summary>
        public void SetRectTransformPosition(RectTransform rectT, Vector3 worldPos)
        {
            Camera cam = CameraHelper.MainCam;
            Vector2 screenPos = cam.WorldToScreenPoint(worldPos);
            Vector2 anchorPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectT.parent as RectTransform,
                                screenPos, cam, out anchorPos);
            rectT.anchoredPosition = anchorPos;
            rectT.localScale = new Vector3(1, 1, 1);
        }
        /// <summary>
        /// Restores the total to the saved value and restarts the per-break value at 10.
        /// </summary>
        public void OnUndoScore(int lastScore)
        {
            m_ScoreTotal = lastScore;
            NewTurn();
        }
    }
}
