/*
 * Keeps an explosive obstacle's idle particle effect in step with the obstacle, moving it or
 * setting its particle start size. Objects without an explose component, or with no idle effect,
 * are left alone.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class IdleEffectSystem
    {
        public IdleEffectSystem()
        {
        }
        public void UpdatePosition(int objID, Vector3 position)
        {
            if(Components.MapExplose.IsContain(objID))
            {
                GameObject idleFx = Components.MapExplose.Get(objID).ObjIdleFX;
                if (idleFx == null) return;
                idleFx.transform.position = position;
            }
        }

        public void UpdateSize(int objID, Vector3 size)
        {
            if (Components.MapExplose.IsContain(objID))
            {
                GameObject idleFx = Components.MapExplose.Get(objID).ObjIdleFX;
                if (idleFx == null) return;
                ParticleSystem parSys = idleFx.GetComponent<ParticleSystem>();
                ParticleSystem.MainModule main = parSys.main;
                main.startSizeX = size.x;
                main.startSizeY = size.y;
            }
        }
    }
}
