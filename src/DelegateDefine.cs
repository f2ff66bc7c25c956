/*
 * Declares a three-state enum with explicit values 0 to 2, plus callback delegate types taking no
 * arguments or strings.
 */
using System;
using System.Windows.Forms;
namespace NorlaLin
{
    public enum FormMoveState
    {
        MoveUp = 0,
        Waiting = 1,
        MoveDown = 2
    }
    public delegate void LoadData();
    public delegate void Start();
    public delegate void ReturnsShow(String str);
    public delegate void ReturnsTitle(String strTitle, string lockid);
}
