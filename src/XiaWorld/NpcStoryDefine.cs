/*
 * Picks random flavour text for NPC story lines from fixed in-memory tables. GetTimeDesc picks a
 * phrase for the current in-game hour, read from World.Instance. GetNpcStoryOther picks a random
 * word from a small keyed pool. GetObjAction and GetDescAction share the ToilDesc table, where
 * each list holds a short action label at index 0 followed by descriptive phrases. Nothing here
 * modifies the tables, so the methods keep no state between calls and can be called in any order,
 * and the UnityEngine.Random draws make results vary per call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace XiaWorld
{

/// <summary>
/// Static holder; its table fields are built once, when the class is first used.
/// </summary>
public static class NpcStoryDefine
{
	/// <summary>
	/// Indexed by whole hour 0–23, so it must keep exactly 24 entries. Each entry is a set of
	/// alternative phrases split on the ASCII comma. Adjacent hours share identical text (1 with 2,
	/// 3 with 4, through 21 with 22, and 23 with 0), so each text covers a two-hour period.
	/// </summary>
	private static List<string> TIME_DESC = new List<string>() {
		"子时,子夜时分,三更时分,夜半时分,夜深之时,万籁俱静",//0
		"丑时,鸡鸣时分,四更时分,星垂夜阔,西月微斜",//1
		"丑时,鸡鸣时分,四更时分,星垂夜阔,西月微斜",//2
		"寅时,黎明时分,平旦之时,五更时分,月沉西落,东方渐白",//3
		"寅时,黎明时分,平旦之时,五更时分,月沉西落,东方渐白",//4
		"卯时,日出时分,破晓时分,日始时分,清晨初雾,晨光初露",//5
		"卯时,日出时分,破晓时分,日始时分,清晨初雾,晨光初露",//6
		"辰时,早食之刻,日初之时,生气苏始",//7
		"辰时,早食之刻,日初之时,生气苏始",//8
		"巳时,日禺之时,隅中时分",//9
		"巳时,日禺之时,隅中时分",//10
		"午时,日中之时,正午之时,响午时分",//11
		"午时,日中之时,正午之时,响午时分",//12
		"未时,日央之刻,日昳时分,日斜心慵",//13
		"未时,日央之刻,日昳时分,日斜心慵",//14
		"申时,夕食之刻,日闲之时,响午之后",//15
		"申时,夕食之刻,日闲之时,响午之后",//16
		"酉时,日落时分,日沉之刻,傍晚时分,暮色怅晚,鸟倦云舒",//17
		"酉时,日落时分,日沉之刻,傍晚时分,暮色怅晚,鸟倦云舒",//18
		"戌时,黄昏时分,日夕之刻,日暮时分,起更之时,华灯初上",//19
		"戌时,黄昏时分,日夕之刻,日暮时分,起更之时,华灯初上",//20
		"亥时,人定之时,二更时分,夜深人静,月上柳梢,夜幕深沉",//21
		"亥时,人定之时,二更时分,夜深人静,月上柳梢,夜幕深沉",//22
		"子时,子夜时分,三更时分,夜半时分,夜深之时,万籁俱静",//23
	};
	
	public static string GetTimeDesc()
	{
		// The cast truncates toward zero, e.g. DayHour 5.7 gives index 5. A DayHour of 24 or more,
		// or of -1 or less, indexes outside the list and throws ArgumentOutOfRangeException.
		int iHour = (int)World.Instance.DayHour;
		// Entry 5 splits into six phrases, so the next line draws an index from 0 to 5.
		string[] arrDesc = TIME_DESC[iHour].Split(',');
		// The integer overload of Random.Range excludes its upper bound, so every phrase is
		// reachable and the index never equals Length.
		return arrDesc[UnityEngine.Random.Range(0, arrDesc.Length)];
	}
	
	
	
	
	/// <summary>
	/// Keyed word pools for story text; only the keys "obj" (24 words) and "feeling" (2 words)
	/// exist. Every list must stay non-empty, because GetNpcStoryOther draws an index from 0 up to
	/// Count and an empty list would make that index invalid.
	/// </summary>
	private static Dictionary<string, List<string>> NpcStoryOther = new Dictionary<string, List<string>>()
	{
		{
			"obj",
			# region obj对象
			new List<string>() { 
				"食物",
				"男人",
				"女人",
				"修炼",
				"过往",
				"美景",
				"动物",
				"功法",
				"战斗",
				"气感",
				"厨艺",
				"农事",
				"玄学",
				"邪教",
				"正派",
				"秘密",
				"天气",
				"门派",
				"阵法",
				"昨天",
				"爱好",
				"猫",
				"狗",
				"早饭"
			}
			#endregion
		},
		{
			"feeling",
			# region 心情
			new List<string>() { 
				"舒服",
				"开心",
			}
			#endregion
		},
	};
	
	/// <summary>
	/// Returns one random entry from the pool named by key, or null when the key is null, empty or
	/// not in the table.
	/// </summary>
	public static string GetNpcStoryOther(string key)
	{
		// Null or empty keys return null before the lookup, which also keeps
		// Dictionary.TryGetValue from throwing on a null key.
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}
		List<string> arrDesc = null;
		// Unknown keys return null as well, so callers get null rather than an exception and must
		// handle it.
		if (!NpcStoryOther.TryGetValue(key, out arrDesc))
		{
			return null;
		}
		// For "feeling", Range(0, 2) gives 0 or 1, choosing between its two words with equal odds.
		return arrDesc[UnityEngine.Random.Range(0, arrDesc.Count)];
	}
	
	
	/// <summary>
	/// Maps an activity key to a list whose index 0 is the short action label and whose later
	/// entries are descriptive phrases. "toil" is the fallback for unknown keys in both lookup
	/// methods, so it must remain present. Every list has at least two entries, which GetDescAction
	/// relies on to find something at index 1. Keys are matched case-sensitively by the default
	/// string comparer.
	/// </summary>
	private static Dictionary<string, List<string>> ToilDesc = new Dictionary<string, List<string>>()
	{
		{
			"toil",// 默认节点
			new List<string>()
			{
				"工作",
				"在工作之时，正感觉有点无聊", 
				"在工作之时，突然心有所感",
				"在工作间余，刚小憩片刻",
				"在工作之时，突觉莫名伤心",
				"在工作之时，正累的气喘吁吁",
				"在工作时，突然走神",
				"在工作时略有所得，正喜上眉梢",
				"工作不顺，觉得有点灰心",
				"正专心工作",
				"无心工作，正想偷懒",
				"刚在工作时走了走神",
				"工作时仿佛犯冲，正感觉有点生气",
				"正在乐呵呵的工作中"
			}
		
		},
		{
			"absorbgong",
			new List<string>()
			{
				# region 施展神通
				"施展神通",
				string.Empty
				#endregion
			}
	
		},

		
		{
			"basepractice",
			# region 筑基
			new List<string>()
			{
				"练功",
				"意兴阑珊的准备开始今天的筑基功课",
				"热身结束，刚准备开始筑基",
				"在筑基之时，正感觉有点无聊",
				"在筑基之时，突然心有所感",
				"在筑基间余，刚小憩片刻",
				"在筑基之时，突觉莫名伤心",
				"在筑基时突然走神",
				"在筑基时略有所得，喜上眉梢",
				"筑基不顺，觉得有点灰心",
				"正专心筑基",
				"无心筑基，正想偷懒",
				"筑基时处处受挫，正感觉有点生气",
				"正懒懒散散的筑基中",
				"觉得筑基艰难，正有点灰心",
				"正在为筑基困扰",
				"筑基时走岔了气，正准备休息一下",
				"正在筑基",
				"练功筑基许久，正累的气喘吁吁",
				"结束今天的筑基功课，刚准备擦擦汗",
				"刚结束今天的筑基功课",
				"刚完成筑基，正觉得有点意犹未尽"
			}
			#endregion
		},
		{
			"brokenneck",
			# region 突破
			new List<string>()
			{
				"突破" ,
				"准备突破瓶颈",
				"突破瓶颈前，正觉得有点心神不宁",
				"信心满满，正准备突破瓶颈",
				"突破结束，正感慨大道难测",
			}
			#endregion
		},
		{
			"practice",
			# region 修炼
			new List<string>()
			{
				"打坐修行",
				"刚准备开始修行",
				"平心静气，准备修行",
				"打坐修行许久，正准备休息一下",
				"此次修行大有所获，正感欣喜",
				"修行时总觉得心神不宁，正打算缓缓",
				"修炼时无法静心，刚走了会神",
				"在修行之时，正感觉杂念丛生",
				"被突然的悲伤打断了修行",
				"在修行时略有所得，正略感欣喜",
				"修行不顺，觉得有点灰心",
				"正专心修行",
				"无心修行，正想偷懒",
				"刚在修行时走了走神",
				"修行时杂念频起，正感觉有点生气",
				"刚完成今天的修行",
				"今天的修行结束，正感觉神完气足"
			}
			#endregion
		},
		{
			"practiceskill1",
			# region 修炼-术法
			new List<string>()
			{
				"练习术法",
				"闲来无事，准备练习秘法",
				"准备好仪轨符具，准备练习秘法",
				"掐不准咒诀，正在恼火",
				"练习秘法时，正乐在其中",
				"在练习秘法之时，正觉得心烦意乱",
				"在练习秘法间余，刚小憩片刻",
				"在练习秘法时，突然走神",
				"在练习秘法时略有所得，刚准备收工",
				"练习秘法不顺，觉得有点灰心",
				"正专心练习秘法",
				"无心练习秘法，正想偷懒",
				"练习秘法完毕，正感觉十分疲惫",
			}
			#endregion
		},
		{
			"practiceskill2",
			# region 修炼-护体
			new List<string>()
			{
				"练习护体",
				"整理好心情，准备开始练习护体",
				"想到又要练习护体，正觉得忧郁",
				"在练习护体之时，正觉得十分痛苦",
				"正咬牙坚持练习护体",
				"在练习护体间余，刚小憩片刻",
				"在练习护体之时，正觉得生无可恋",
				"在练习护体时突然走神",
				"终于完成了此次护体练习，喜上眉梢",
				"正专心练习护体",
				"无心练习护体，正想偷懒",
				"正懒懒散散的练习护体中",
				"觉得练习护体好难，正有点灰心",
				"正在为要不要练习护体而困扰",
				"练习护体时走岔了气，正准备休息一下",
				"正在练习护体",
				"练习护体许久，正累的气喘吁吁",
				"结束今天的练习护体功课，正疼的直咧嘴",
				"刚结束今天的练习护体功课",
				"刚练完护体，正觉得有点意犹未尽"
			}
			#endregion
		},
		{
			"practiceskill3",
			# region 修炼-御物
			new List<string>()
			{
				"练习御物",
				"凝神聚气，准备开始御剑练习",
				"准备开始练习御剑术",
				"在练习御剑之时，正因法宝太快而苦恼",
				"正沉醉在御剑练习中",
				"在练习御剑间余，刚小憩片刻",
				"在练习御剑时突然走神",
				"无心练习御剑术，正想偷懒",
				"正心不在焉的练习御剑中",
				"觉得自己不是练剑的料，正有点灰心",
				"正在犹豫要不要练剑",
				"练习御剑术时走岔了气，正调整内息",
				"正在练习御剑术",
				"练习御剑完毕，正觉得畅快淋漓",
				"结束今天的御剑功课，正准备收工",
				"刚结束今天的御剑功课",
			}
			#endregion
		},
		{
			"refining",
			# region 炼宝
			new List<string>()
			{
				"炼宝",
				"焚香祈愿，准备开始炼制法宝",
				"心事重重的准备开始炼制法宝",
				"炼制法宝结束，正感叹炼器之道博大精深",
			}
			#endregion
		},



		{
			"build",
			# region 建造
			new List<string>() { 
				"建造",
				"在建筑工作之时，正感觉有点无聊",
				"在建筑工作之时，突然被思念袭击",
				"在建筑工作间余，刚小憩片刻",
				"在建筑工作之时，正在胡思乱想",
				"在建筑工作时，正累的气喘吁吁",
				"在建筑工作时，正忍不住神游天外",
				"在建筑工作时，正快乐的哼着小调",
				"建筑工作不顺，觉得有点消沉",
				"正专心建筑工作",
				"无心建筑工作，正想偷懒",
				"建筑工作时连续失误，差点弄伤自己，正感觉有点生气",
				"正在乐呵呵的建筑工作中",
				"刚完成一个建筑，准备休息一下",
				"刚完成建筑工作，准备洗洗手收工",
				"正在准备工具，去执行建筑工作"
			}
			#endregion
		},
		{
			"cutoff",
			# region 移除
			new List<string>()
			{
				"移除",
				"在移除工作之时，正感觉有点无聊",
				"在移除工作之时，突然心烦意乱",
				"在移除工作间余，刚小憩片刻",
				"在移除工作之时，正在胡思乱想",
				"在移除工作时，正累的气喘吁吁",
				"在移除工作时，正忍不住神游天外",
				"在移除工作时，正快乐的哼着小调",
				"移除工作不顺，觉得有点消沉",
				"正专心移除工作",
				"无心移除工作，正想偷懒",
				"正在乐呵呵的移除工作中",
			}
			#endregion
		},
		{
			"dismantle",
			# region 拆除
			new List<string>() { 
				"拆除", 
				"在拆迁建筑之时，正觉得很爽快",
				"在拆迁建筑之时，突然想起了故乡",
				"在拆迁建筑间余，刚小憩片刻",
				"在拆迁建筑之时，正在胡思乱想",
				"在拆迁建筑时，正累的气喘吁吁",
				"在拆迁建筑时，正忍不住神游天外",
				"在拆迁建筑时，正快乐的哼着小调",
				"拆迁建筑不顺，觉得有点消沉",
				"正专心拆迁建筑",
				"无心拆迁建筑，正想偷懒",
				"拆迁建筑时连续失误，差点弄伤自己，正感觉有点生气",
				"正在乐呵呵的拆迁建筑中",
				"刚拆完成一个建筑，正觉得有点可惜",
				"正在准备工具，去执行拆迁工作"
			}
			#endregion
		},

		{
			"eat",
			# region 进食
			new List<string>() { 
				"进食" ,
				"正觉得很饿，准备吃点东西",
				"正大口朵颐",
				"吃东西中噎了自己一下，正慌忙的喝水",
				"正一脸不痛快的吃饭",
				"快乐的享受着进食的乐趣",
				"吃东西呛了自己一口，正大声咳嗽",
				"吃东西时好像在思考什么，一脸凝重",
				"刚刚吃饱喝足，正满意的拍肚子",
			}
			#endregion
				},
		
		{
			"drink",
			# region 饮水
			new List<string>() { 
				"畅饮" ,
				"正觉得很渴，准备喝点东西",
				"正大痛饮",
				"喝东西时呛了自己一下，正不住咳嗽",
				"正一脸不痛快的喝着什么",
				"喝东西时好像在思考什么，一脸凝重",
				"刚刚吃饱喝足，正满意的拍肚子"
			}
			#endregion
		},
		{
			"feed",
			# region 喂养
			new List<string>() { 
				"照顾" ,
				"正在专心的照顾他人",
				"照顾别人，正觉得有点无聊",
				"在照顾别人之时，正感觉有点无聊",
				"在照顾别人之时，突然心烦意乱",
				"在照顾别人的间余，刚小憩片刻",
				"在照顾别人之时，正在胡思乱想",
				"在照顾别人时，正快乐的哼着小调",
				"不太想照顾这个人，正准备偷懒",
				"正在享受照顾别人的幸福中"
			}
			#endregion
		},
		{
			"fixbuilding",
			# region 修理建筑
			new List<string>() { 
				"修理",
				"在修理建筑之时，正感觉有点无聊",
				"在修理建筑间余，刚小憩片刻",
				"在修理建筑之时，正在胡思乱想",
				"在修理建筑时，正累的气喘吁吁",
				"在修理建筑时，正忍不住神游天外",
				"在修理建筑时，正快乐的哼着小调",
				"修理建筑不顺，觉得有点消沉",
				"正专心修理建筑",
				"无心修理建筑，正想偷懒",
				"修理建筑时连续失误，差点弄伤自己，正感觉有点生气",
				"正在乐呵呵的修理建筑中",
				"刚完成一个建筑，准备休息一下",
				"刚完成修理建筑，准备洗洗手收工",
				"正在准备工具，去执行修理建筑"
			}
			#endregion
		},
		{
			"getfun",
			# region 娱乐
			new List<string>() { 
				"娱乐" ,
				"正准备娱乐一下放松放松",
				"正惬意的享受自己的娱乐时间",
				"刚刚玩了个痛快，正准备收收心",
				"正无所事事的消磨着时光",
			}
			#endregion
		},
		{
			"run",
			# region 行走
			new List<string>() { 
				"走路" ,
				"正匆匆赶路",
				"正兴高采烈的赶路",
				"正面无表情的赶路",
				"正慢悠悠的走路",
				"赶路时略感疲惫，正准备歇一歇脚",
			}
			#endregion
		},
		{
			"carry",
			# region 搬运
			new List<string>() { 
				"搬运",
				"在搬运之时，正感觉有点无聊",
				"在搬运间余，刚小憩片刻",
				"在搬运之时，正在胡思乱想",
				"在搬运时，正累的气喘吁吁",
				"正哼着小调搬运什么东西",
				"正专心搬运",
				"无心搬运这些东西，正一脸不开心",
				"搬运时连续手滑，差点弄伤自己，正感觉有点生气",
				"刚搬完一堆货物，准备休息一下",
				"刚完成搬运工作，准备洗洗手收工"
			}
			#endregion
		},
		{
			"harvest",
			# region 收获
			new List<string>() { 
				"收获",
				"在收获之时，正感觉有点无聊",
				"在收获间余，刚小憩片刻",
				"在收获时，正累的气喘吁吁",
				"在收获时，正忍不住神游天外",
				"在收获时，正快乐的哼着小调",
				"正专心收获",
				"收获时心不在焉，正想找个机会偷懒",
				"正在乐呵呵的收获中",
				"刚完成收获，准备洗洗手收工",
				"正在准备工具，去收获作物"
			}
			#endregion
		},
		{
			"idle",
			# region 发呆
			new List<string>() {
				"发呆",
				"正在发呆",
				"不知道在想什么，一脸呆滞",
			}
			#endregion
		},
		{
			"cooking",
			# region 烹饪
			new List<string>() {
				"烹饪" ,
				"正在发愁今天做什么东西吃",
				"正在享受烹饪的快乐",
				"正在一脸不情愿的做饭",
				"刚做完饭，准备休息一下",
				"正心无旁骛的做饭中"
			}
			#endregion
		},
		{
			"smithing",
			# region 锻造
			new List<string>() { 
				"锻造",
				"在锻造之时，正感觉有点无聊",
				"在锻造间余，刚小憩片刻",
				"在锻造之时，刚刚险些砸了自己的脚",
				"在锻造时，正累的气喘吁吁",
				"在锻造时，正在走神",
				"在锻造时，正快乐的哼着小调",
				"锻造时，被叮叮当当的声音弄得有点烦",
				"正专心锻造",
				"无心锻造，正想找个机会划划水",
				"刚完成一件锻造作品，准备休息一下",
				"刚完成锻造，准备熄灭炉火收工",
				"正在准备工具，去执行锻造"
			}
			#endregion
		},
		{
			"handwork",
			# region 手工作业
			new List<string>() { 
				"制作" ,
				"在手工作业时，正感觉有点无聊",
				"在手工作业间余，正小憩片刻",
				"正心不在焉的手工作业中",
				"在手工时，正快乐的哼着小调",
				"正心无旁骛的手工作业中",
				"正在乐呵呵的手工中",
				"刚完成手工作业，准备收拾手工桌",
				"正在准备工具，去执行手工作业"
			}
			#endregion
		},
		{
			"sew",
			# region 缝纫作业
			new List<string>() { 
				"缝制" ,
				"在缝纫作业时，正感觉有点无聊",
				"在缝纫作业间余，正小憩片刻",
				"正心不在焉的缝纫作业中",
				"在缝纫时，正快乐的哼着小调",
				"正心无旁骛的缝纫作业中",
				"正在乐呵呵的缝纫中",
				"刚完成缝纫作业，准备收拾缝纫桌",
				"正在准备工具，去执行缝纫作业",
				"在缝纫时，差点被扎伤自己，正一脸后怕"
			}
			#endregion
		},
		{
			"stonework",
			# region 切石作业
			new List<string>() { 
				"打磨",
				"在切石作业时，正感觉有点无聊",
				"在切石作业间余，正小憩片刻",
				"正心不在焉的切石作业中",
				"在切石时，正快乐的哼着小调",
				"正心无旁骛的切石作业中",
				"正在乐呵呵的切石中",
				"刚完成切石作业，正拍落衣服上的石屑灰尘",
				"正在准备工具，去执行切石作业"
			}
			#endregion
		},
		{
			"drugproduct",
			# region 制药作业
			new List<string>() { 
				"制药" ,
				"在制药作业时，正感觉有点无聊",
				"在制药作业间余，正小憩片刻",
				"正心不在焉的制药作业中",
				"在制药时，正快乐的哼着小调",
				"正心无旁骛的制药作业中",
				"正在乐呵呵的制药中",
				"刚完成制药作业，准备收拾制药桌",
				"配药时好像放错了一味药，正一脸思索"
			}
			#endregion
		},
		{
			"cutwood",
			# region 砍柴
			new List<string>() {
				"砍柴" ,
				"在砍柴时，正感觉有点无聊",
				"在砍柴间余，正小憩片刻",
				"正心不在焉的砍柴中",
				"在砍柴时，正快乐的哼着小调",
				"正心无旁骛的砍柴中",
				"正在乐呵呵的砍柴中",
				"刚砍完柴，正在擦汗"
			}
			#endregion
		},
		{
			"refiningdan",
			# region 炼丹
			new List<string>() { 
				"炼丹",
				"焚香祈愿，准备开始炼制丹药",
				"庄重的开启丹炉，准备炼丹",
				"炼丹结束，正面无表情的熄灭丹炉",
			}
			#endregion
		},
		
		{
			"mine",
			# region 挖矿
			new List<string>() { 
				"开采" ,
				"在挖矿时，正感觉有点无聊",
				"正在一脸期待的挖矿中",
				"在挖矿间余，正想小憩片刻",
				"正心不在焉的挖矿中",
				"在挖矿时，正快乐的哼着小调",
				"正心无旁骛的挖矿中",
				"正在乐呵呵的挖矿中",
				"刚从矿坑里出来，正在擦汗"
			}
			#endregion
		},
		{
			"plant",
			# region 种植
			new List<string>() { 
				"种植",
				"在种植作物时，正感觉有点无聊",
				"正在一脸期待的种植作物中",
				"在种植作物间余，小憩片刻",
				"正心不在焉的种植中",
				"在种植时，正快乐的哼着小调",
				"正心无旁骛的种植中",
				"正在乐呵呵的种植中",
				"擦了擦汗，正满意的看着刚种完的田地"
			}
			#endregion
		},
		{
			"removefloor",
			# region 移除地板
			new List<string>() {
				"移除地板" ,
				"在拆地板之时，正觉得很爽快",
				"在拆地板间余，刚小憩片刻",
				"在拆地板之时，正在胡思乱想",
				"在拆地板时，正累的气喘吁吁",
				"在拆地板时，正忍不住神游天外",
				"在拆地板时，正快乐的哼着小调",
				"正专心拆地板",
				"正在乐呵呵的拆地板中"
			}
			#endregion
		},
		{
			"seach",
			# region 一般行为
			new List<string>() { 
				"调查" ,
				"正一脸好奇的查看什么东西"
			}
			#endregion
		},
		{
			"setupbuilding",
			# region 安装建筑
			new List<string>() { 
				"安装建筑" ,
				"正满意的看着自己刚刚安装的建筑",
				"正辛苦的安装建筑"
			}
			#endregion
		},
		{
			"slaughter",
			# region 屠宰
			new List<string>() { 
				"屠宰" ,
				"正掩着口鼻屠宰牲畜", 
				"正不情不愿的屠宰牲畜"
			}
			#endregion
		},
		{
			"sleep",
			# region 睡觉
			new List<string>() { 
				"睡觉" ,
				string.Empty
			}
			#endregion
		},
		{
			"treat",
			# region 治疗
			new List<string>() { 
				"治疗" ,
				"正专心的给伤员治疗",
				"正在一脸怜悯的给伤员治疗",
				"正在一脸埋怨的给伤员治疗",
				"刚刚完成一次治疗，松了松疲惫肩膀"
			}
			#endregion
		}
	};
	

	/// <summary>
	/// NPC做了什么
	/// </summary>
	public static string GetObjAction(string key)
	{
		List<string> arrDesc = null;
		// There is no null guard here, unlike GetNpcStoryOther, so a null key makes TryGetValue
		// throw ArgumentNullException. An unknown key falls through to the "toil" label.
		if (ToilDesc.TryGetValue(key, out arrDesc))
		{
			// Only the label at index 0 is returned, never a descriptive phrase.
			return arrDesc[0];
		}
		return ToilDesc["toil"][0];
	}
	
	/// <summary>
	/// NPC做了什么
	/// </summary>
	public static string GetDescAction(string key)
	{
		// Uses the same lookup and fallback as GetObjAction, but returns a random descriptive
		// phrase instead of the label.
		List<string> arrDesc = null;
		// An unknown key such as "xyz" swaps in the "toil" list instead of failing, so a non-null
		// key always yields an entry from some list.
		if (!ToilDesc.TryGetValue(key, out arrDesc))
		{
			arrDesc = ToilDesc["toil"];
		}
		// The lower bound 1 skips the label at index 0. For example, "idle" has three entries, so
		// Range(1, 3) returns 1 or 2. For two-entry lists such as "seach", "absorbgong" or
		// "sleep", the result is always index 1.
		return arrDesc[UnityEngine.Random.Range(1, arrDesc.Count)];
	}
	
}



}
