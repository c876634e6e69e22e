/*
 * Records the moves and attacks of a turn so the opposing side can have them replayed. While
 * moveOrderTurn is Axis, entries go into startHex1/endHex1, otherwise into startHex2/endHex2. The
 * two lists of a pair grow and shrink together, so one index gives a matching start and end.
 * GetStart, GetEnd and CountCurrent read the pair of the side not moving, so each side reads back
 * what the other recorded; ResetAxis and ResetAllies empty a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Replay
{
    private Queue<Map> dataA;
    private Queue<Map> dataB;
    private Queue<String> text;
    private Queue<Int32> image;

    // Replay
    private Queue<Int32> action = new Queue<Int32>();
    private Queue<Hex.MapXY> mapA = new Queue<Hex.MapXY>();
    private Queue<Hex.MapXY> mapB = new Queue<Hex.MapXY>();

    /// <summary>
    /// Each start entry carries an action code such as LandMove or Attack, which IsOnAttackList
    /// matches through g; the matching end entry holds the destination, or Hex.Null for attacks.
    /// </summary>
    private List<Hex.MapXY> startHex1 = new List<Hex.MapXY>();
    private List<Hex.MapXY> endHex1 = new List<Hex.MapXY>();
    private List<Hex.MapXY> startHex2 = new List<Hex.MapXY>();
    private List<Hex.MapXY> endHex2 = new List<Hex.MapXY>();

    public const Int32 LandMove = 1;
    public const Int32 NavalMove = 2;
    public const Int32 AttackLand = 3;
    public const Int32 RetreatMove = 4;
    public const Int32 Attack = 5;
    public const Int32 Intercept = 6;

    public Int32 Count
    {
        get
        {
            // Always the first pair's size, whoever is moving.
            return startHex1.Count;
        }
    }

    public Int32 CountCurrent
    {
        get
        {
            // Matches GetStart and GetEnd: during the Axis turn it counts the second pair.
            if (Game.M.moveOrderTurn == Politics.Axis)
            {
                return startHex2.Count;
            }
            else
            {
                return startHex1.Count;
            }
        }
    }

    public void AddMoveNaval(Int32 x, Int32 y, Int32 dx, Int32 dy, Int32 player)
    {
        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            startHex1.Add(Hex.ConvertMapXY(x, y, NavalMove));
            // The end hex carries the player number, where land and retreat moves carry none.
            endHex1.Add(Hex.ConvertMapXY(dx, dy, player));
        }
        else
        {
            startHex2.Add(Hex.ConvertMapXY(x, y, NavalMove));
            endHex2.Add(Hex.ConvertMapXY(dx, dy, player));
        }
    }

    public void AddInterdictNaval(Int32 x, Int32 y, Int32 dx, Int32 dy, Int32 player)
    {
        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            startHex1.Add(Hex.ConvertMapXY(x, y, Intercept));
            endHex1.Add(Hex.ConvertMapXY(dx, dy, player));
        }
        else
        {
            startHex2.Add(Hex.ConvertMapXY(x, y, Intercept));
            endHex2.Add(Hex.ConvertMapXY(dx, dy, player));
        }
    }

    public void AddMoveLand(Int32 x, Int32 y, Int32 dx, Int32 dy)
    {
        // Land moves are kept only when the detection levels of both hexes sum to more than 2;
        // e.g. 1 + 1 is dropped and 2 + 1 is kept.
        if (Game.M.map[x, y].detectionLevel + Game.M.map[dx, dy].detectionLevel > 2)
        {
            if (Game.M.moveOrderTurn == Politics.Axis)
            {
                startHex1.Add(Hex.ConvertMapXY(x, y, LandMove));
                endHex1.Add(Hex.ConvertMapXY(dx, dy));
            }
            else
            {
                startHex2.Add(Hex.ConvertMapXY(x, y, LandMove));
                endHex2.Add(Hex.ConvertMapXY(dx, dy));
            }
        }
    }

    /// <summary>
    /// Undoes the moving side's latest entry; its pair must be non-empty, or RemoveAt throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void RemoveLastMoveLandNaval()
    {
        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            startHex1.RemoveAt(startHex1.Count - 1);
            endHex1.RemoveAt(endHex1.Count - 1);
        }
        else
        {
            startHex2.RemoveAt(startHex2.Count - 1);
            endHex2.RemoveAt(endHex2.Count - 1);
        }
    }

    public void AddRetreatMove(Int32 x, Int32 y, Int32 dx, Int32 dy)
    {
        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            startHex1.Add(Hex.ConvertMapXY(x, y, RetreatMove));
            endHex1.Add(Hex.ConvertMapXY(dx, dy));
        }
        else
        {
            startHex2.Add(Hex.ConvertMapXY(x, y, RetreatMove));
            endHex2.Add(Hex.ConvertMapXY(dx, dy));
        }
    }

    public void AddAttackLand(Int32 x, Int32 y)
    {
        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            startHex1.Add(Hex.ConvertMapXY(x, y, AttackLand));
            endHex1.Add(Hex.Null);
        }
        else
        {
            startHex2.Add(Hex.ConvertMapXY(x, y, AttackLand));
            endHex2.Add(Hex.Null);
        }
    }

    public void AddAttackOther(Int32 x, Int32 y)
    {
        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            startHex1.Add(Hex.ConvertMapXY(x, y, Attack));
            endHex1.Add(Hex.Null);
        }
        else
        {
            startHex2.Add(Hex.ConvertMapXY(x, y, Attack));
            endHex2.Add(Hex.Null);
        }
    }

    public Boolean IsOnAttackList(Int32 x, Int32 y)
    {
        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            // Linear scan of the moving side's starts that matches only AttackLand entries, not
            // Attack.
            foreach (Hex.MapXY m in startHex1)
            {
                if (m.x == x && m.y == y && m.g == AttackLand)
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (Hex.MapXY m in startHex2)
            {
                if (m.x == x && m.y == y && m.g == AttackLand)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public List<Hex.MapXY> AttackListDistinct()
    {
        List<Hex.MapXY> P;

        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            // Distinct runs over every start entry of the moving side, moves included; LINQ keeps
            // the order of first occurrence.
            P = startHex1.Distinct().ToList();
        }
        else
        {
            P = startHex2.Distinct().ToList();
        }

        return P;
    }

    public Hex.MapXY GetStart(Int32 index)
    {
        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            return startHex2[index];
        }
        else
        {
            return startHex1[index];
        }
    }

    public Hex.MapXY GetEnd(Int32 index)
    {
        if (Game.M.moveOrderTurn == Politics.Axis)
        {
            return endHex2[index];
        }
        else
        {
            return endHex1[index];
        }
    }

    public void ResetAxis()
    {
        // Replaces the lists with new ones instead of clearing them.
        startHex1 = new List<Hex.MapXY>();
        endHex1 = new List<Hex.MapXY>();
    }

    public void ResetAllies()
    {
        startHex2 = new List<Hex.MapXY>();
        endHex2 = new List<Hex.MapXY>();
    }
}
