/*
 * Serializable level record of an obstacle's type, position and hit points. Clone copies it field
 * by field, and since every field is an int, the copy shares nothing with the source.
 */
using System;

namespace DORLAVIA
{
    [Serializable]
    public class ObstacleData
    {
        public int TypeID;
        public int Row;
        public int Col;
        public int HitPoint;

        public ObstacleData Clone()
        {
            return new ObstacleData()
            {
                TypeID = TypeID,
                Row = Row,
                Col = Col,
                HitPoint = HitPoint
            };
        }
    }
}
