/*
 * Feeds ListFix repeated and single names, then reads them back through ItemDid. The test checks
 * grouping by name, summed values, the count prefix on repeats and one copy of each description. A
 * ListFix built with false must leave the name bare.
 */
using System.Collections.Generic;
using XiaWorld;
using Xunit;

public class ListFixTest
{
    [Fact]
    public void GroupsByNameWithCountsSumsAndOneTextEach()
    {
        var list = new ListFix();
        list.AddItem("Wood", 2f, "from trees", 1);
        list.AddItem("Wood", 3f, "from trees", 2);
        list.AddItem("Wood", 1f, "", 3);
        list.AddItem("Stone", 1f, "from rock");
        var rows = new List<string>();
        // Each row records the name, summed value, joined text and how many entries fed it.
        list.ItemDid((name, value, desc, datas) => rows.Add($"{name}|{value}|{desc}|{datas.Count}"));
        // Sorted by the summed value, smallest first; only a repeated name gets its count.
        Assert.Equal(new[] { "Stone|1|from rock\n\n|1", "[3]Wood|6|from trees\n\n|3" }, rows);

        var plain = new ListFix(false);
        plain.AddItem("Wood", 1f, "a");
        plain.AddItem("Wood", 1f, "a");
        plain.ItemDid((name, value, desc, datas) => Assert.Equal("Wood", name));
    }
}
