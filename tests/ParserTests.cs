/*
 * Tests the Parsers helpers and NaturalStringComparer directly, without starting the player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ParserTests
{
    [Fact]
    public void BadInputKeepsTheOldValue()
    {
        int i = 7; float f = 1.5f; double d = 2.5;
        var v = new DoubleVector3(1, 2, 3);
        // Each failed parse must leave its ref argument unchanged.
        Parsers.parseInt("abc", ref i);
        Parsers.parseInt("99999999999", ref i, false);
        Parsers.parseFloat(null, ref f, "test");
        Parsers.parseDouble("1..2", ref d);
        // One bad component leaves the whole vector untouched, not only its y.
        Parsers.parseVector3d("4", "x", "6", ref v);
        Assert.Equal((7, 1.5f, 2.5), (i, f, d));
        Assert.Equal((1.0, 2.0, 3.0), (v.x, v.y, v.z));
    }

    [Fact]
    public void GoodInputIsReadWithTheInvariantCulture()
    {
        int i = 0; double d = 0;
        var v = new DoubleVector3();
        // Parentheses mark a negative and the comma groups thousands, so " (1,200) " becomes
        // -1200.
        Parsers.parseInt(" (1,200) ", ref i);
        Parsers.parseDouble("1,234.5", ref d);
        Parsers.parseVector3d("47.1234567", "-8.5", "430", ref v);
        Assert.Equal((-1200, 1234.5), (i, d));
        Assert.Equal((47.1234567, -8.5, 430.0), (v.x, v.y, v.z));
    }

    [Fact]
    public void NamesSortInNaturalOrderIgnoringCase()
    {
        var names = new[] { "img10.jpg", "IMG2.jpg", "img1.jpg", "b.jpg", "img02b.jpg", "", "A.jpg" }.ToList();
        names.Sort(NaturalStringComparer.Instance);
        // Digit runs compare by value: img2 sorts before img10, and img02b after IMG2.
        Assert.Equal(new[] { "", "A.jpg", "b.jpg", "img1.jpg", "IMG2.jpg", "img02b.jpg", "img10.jpg" }, names);
    }
}
