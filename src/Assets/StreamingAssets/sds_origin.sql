-- sds_origin.db (Consts.DB_ORIGIN_NAME): the player row and the card catalogs.
-- The build runs `cat card_tables.sql sds_origin.sql | sqlite3 assets/sds_origin.db`.
-- Every column but guid is TEXT: the game quotes every value and reads it back
-- with GetString; no NULLs (the parsers skip only empty strings).
-- origin_sds / origin_sy (card_tables.sql): in the catalogs guid = id (the shop updates by guid).
BEGIN;

CREATE TABLE origin_player (guid INTEGER PRIMARY KEY AUTOINCREMENT, id TEXT, name TEXT,
  lv TEXT, exp TEXT, coins TEXT, crystals TEXT, skips TEXT, speed TEXT,
  damage_min TEXT, damage_max TEXT, sds_bronze TEXT, sds_silver TEXT, sds_gold TEXT,
  sds_purple TEXT, sy_bronze TEXT, sy_silver TEXT, sy_gold TEXT, sy_purple TEXT,
  sound TEXT, bgm TEXT);
INSERT INTO origin_player VALUES (1, '1', 'test_1', '1', '0', '500000', '1500', '10', '0',
  '0', '0', '0', '0', '0', '0', '0', '0', '0', '0', '1', '1');

-- Base roles 96..196, one [title, person, cloth word] each:
-- 96-114 purple (type 4), 115-154 gold (3; 143-154 the starter cards),
-- 155-181 silver (2), 182-196 bronze (1).
CREATE TEMP TABLE nm AS SELECT 96 + key AS id,
  json_extract(value, '$[0]') || json_extract(value, '$[1]') AS name,
  json_extract(value, '$[1]') AS who,
  CASE json_extract(value, '$[0]') WHEN '' THEN json_extract(value, '$[1]') ELSE json_extract(value, '$[0]') END
    || json_extract(value, '$[2]') AS cloth
FROM json_each('[
["","雅典娜","神衣"],["","波塞冬","鳞衣"],["","哈迪斯","冥衣"],["","宙斯","神衣"],["","阿波罗","神衣"],
["","阿尔忒弥斯","神衣"],["","克罗诺斯","神衣"],["","修普诺斯","冥衣"],["","塔纳托斯","冥衣"],["","厄里斯","神衣"],
["","阿瑞斯","神衣"],["","赫拉","神衣"],["","奥丁","神衣"],["","希尔达","神衣"],["神天马座","星矢","神圣衣"],
["神天龙座","紫龙","神圣衣"],["神白鸟座","冰河","神圣衣"],["神仙女座","瞬","神圣衣"],["神凤凰座","一辉","神圣衣"],
["海龙","加隆","鳞衣"],["海马","巴扬","鳞衣"],["海魔女","苏兰特","鳞衣"],["斯库拉","伊奥","鳞衣"],["克拉肯","以撒","鳞衣"],
["克律萨俄耳","克里修那","鳞衣"],["利姆诺斯","卡萨","鳞衣"],["阿尔法星","齐格飞","神斗衣"],["贝塔星","哈根","神斗衣"],
["伽马星","托尔","神斗衣"],["德尔塔星","阿鲁贝利希","神斗衣"],["艾普西龙星","芬里尔","神斗衣"],["泽塔星","希德","神斗衣"],
["伊塔星","米梅","神斗衣"],["天猛星","拉达曼迪斯","冥衣"],["天雄星","艾亚哥斯","冥衣"],["天贵星","米诺斯","冥衣"],
["天哭星","巴连达因","冥衣"],["天英星","西路菲德","冥衣"],["天捷星","昆","冥衣"],["天牢星","戈登","冥衣"],
["天罪星","路尼","冥衣"],["天魔星","缪","冥衣"],["天兽星","法拉奥","冥衣"],["地暗星","尼奥贝","冥衣"],
["地伏星","莱米","冥衣"],["天孤星","卡加霍","冥衣"],["天暴星","贝努","冥衣"],
["白羊座","穆","黄金圣衣"],["金牛座","阿鲁迪巴","黄金圣衣"],["双子座","撒加","黄金圣衣"],["巨蟹座","迪斯马斯克","黄金圣衣"],
["狮子座","艾欧里亚","黄金圣衣"],["处女座","沙加","黄金圣衣"],["天秤座","童虎","黄金圣衣"],["天蝎座","米罗","黄金圣衣"],
["射手座","艾俄洛斯","黄金圣衣"],["摩羯座","修罗","黄金圣衣"],["水瓶座","卡妙","黄金圣衣"],["双鱼座","阿布罗狄","黄金圣衣"],
["天琴座","奥路菲","白银圣衣"],["英仙座","阿鲁戈尔","白银圣衣"],["蜥蜴座","美斯狄","白银圣衣"],["乌鸦座","贾米安","白银圣衣"],
["御夫座","卡佩拉","白银圣衣"],["半人马座","巴比伦","白银圣衣"],["鲸鱼座","摩西斯","白银圣衣"],["天箭座","托勒密","白银圣衣"],
["天鹰座","魔铃","白银圣衣"],["蛇夫座","莎尔娜","白银圣衣"],["苍蝇座","迪奥","白银圣衣"],["猎犬座","亚斯特里昂","白银圣衣"],
["孔雀座","希巴","白银圣衣"],["猎户座","杰格","白银圣衣"],["天坛座","尼可尔","白银圣衣"],["大犬座","西利斯","白银圣衣"],
["南十字座","克鲁斯","白银圣衣"],["小犬座","普罗基","白银圣衣"],["天兔座","莱普斯","白银圣衣"],["船底座","阿尔戈","白银圣衣"],
["网罟座","雷提","白银圣衣"],["盾牌座","斯库图","白银圣衣"],["六分仪座","塞克斯","白银圣衣"],["圆规座","西尔奇","白银圣衣"],
["玉夫座","斯库尔","白银圣衣"],["时钟座","霍洛","白银圣衣"],["天鹅座","希格纳","白银圣衣"],
["天马座","星矢","青铜圣衣"],["天龙座","紫龙","青铜圣衣"],["白鸟座","冰河","青铜圣衣"],["仙女座","瞬","青铜圣衣"],
["凤凰座","一辉","青铜圣衣"],["独角兽座","邪武","青铜圣衣"],["狼座","那智","青铜圣衣"],["海蛇座","市","青铜圣衣"],
["小狮座","蛮","青铜圣衣"],["大熊座","激","青铜圣衣"],["麒麟座","翔","青铜圣衣"],["天鹤座","莱","青铜圣衣"],
["狐狸座","阿福","青铜圣衣"],["天猫座","米娅","青铜圣衣"],["天燕座","艾达","青铜圣衣"]]');

-- Cloths 96..189 (96-120 purple, 121-147 gold, 148-174 silver, 175-189 bronze) and the
-- reward cloths 201, 202. m = the role it matches (cloth damage doubled), 0 for none.
CREATE TEMP TABLE cn AS
WITH RECURSIVE n(id) AS (SELECT 96 UNION ALL SELECT id + 1 FROM n WHERE id < 189),
c AS (SELECT id,
  CASE WHEN id <= 120 THEN 4 WHEN id <= 147 THEN 3 WHEN id <= 174 THEN 2 ELSE 1 END AS t,
  CASE WHEN id <= 114 THEN id WHEN id <= 120 THEN 0 WHEN id <= 132 THEN id + 22
       WHEN id <= 147 THEN id - 18 ELSE id + 7 END AS m FROM n)
SELECT c.id, c.t, '1' AS base, c.m,
  coalesce(nm.cloth, json_extract('["雅典娜之盾","胜利女神像","海皇三叉戟","冥王之剑","天秤座武器","射手座黄金弓"]',
    '$[' || (c.id - 115) || ']')) AS name,
  coalesce('【' || nm.name || '】 与' || nm.name || '搭配时圣衣战力翻倍',
    '【神器】 传说中的神器，蕴含神的小宇宙') AS content
FROM c LEFT JOIN nm ON nm.id = c.m
UNION ALL SELECT 201, 2, '0', 0, '神龙之盾', '【神龙】 演武场的奖励圣衣'
UNION ALL SELECT 202, 3, '0', 0, '神龙圣衣', '【神龙】 演武场的奖励圣衣';

-- Skills: 【abc】, skill_name "a-b-c" (SkillControl loads skill/t1_a, t2_b, t3_c).
-- Entry id % 12 is the gold saint's own (143-154); 12-16 the five bronze heroes'.
CREATE TEMP TABLE sk AS SELECT key AS k, json_extract(value, '$[0]') AS a,
  json_extract(value, '$[1]') AS b, json_extract(value, '$[2]') AS c
FROM json_each('[["巨型","号","角"],["银河","星","爆"],["积尸气","冥界","波"],["闪电","光速","拳"],
["天舞","宝","轮"],["庐山","百龙","霸"],["猩红","毒","针"],["原子","雷","电"],["王者","圣","剑"],
["极光","处","刑"],["魔宫","玫","瑰"],["星光","灭","绝"],["天马","流星","拳"],["庐山","升龙","霸"],
["钻石","星辰","拳"],["星云","锁","链"],["凤翼","天","翔"]]');

-- The role catalog: base cards.
INSERT INTO origin_sds
WITH RECURSIVE n(id) AS (SELECT 96 UNION ALL SELECT id + 1 FROM n WHERE id < 196),
r AS (SELECT id,
  CASE WHEN id <= 114 THEN 4 WHEN id <= 154 THEN 3 WHEN id <= 181 THEN 2 ELSE 1 END AS t,
  CASE WHEN id <= 114 THEN 96 WHEN id <= 154 THEN 115 WHEN id <= 181 THEN 155 ELSE 182 END AS lo,
  CASE WHEN id <= 114 THEN 114 WHEN id <= 154 THEN 154 WHEN id <= 181 THEN 181 ELSE 196 END AS hi,
  CASE WHEN id <= 114 THEN id WHEN id <= 129 THEN id + 18 WHEN id <= 142 THEN 147
       WHEN id <= 154 THEN id - 22 ELSE id - 7 END AS cm FROM n),
q AS (SELECT r.*,
  CASE WHEN (id - lo) % 2 = 0 AND id < hi THEN id + 1 ELSE id - 1 END AS p1,
  CASE WHEN id + 4 <= hi THEN id + 2 ELSE id - 2 END AS p2,
  CASE WHEN id + 4 <= hi THEN id + 4 ELSE id - 4 END AS p3,
  CASE t WHEN 4 THEN 600 + id % 5 * 30 WHEN 3 THEN 400 + id % 5 * 20 WHEN 2 THEN 250 + id % 5 * 10
         ELSE 150 + id % 5 * 10 END AS dmin FROM r)
SELECT q.id, q.id, q.t, '1', a.name, '1', '0', q.dmin, q.dmin * 3 / 2,
  40 + 10 * q.t + q.id % 3 * 10, 300 + 50 * q.t, 90, 100 + 10 * q.t, 100, '0', '0',
  q.cm, '【' || cn.name || '】 装备时圣衣战力翻倍',
  '【' || sk.a || sk.b || sk.c || '】 必杀技，发动时造成额外伤害', 'skill_' || (q.id % 5 + 1),
  sk.a || '-' || sk.b || '-' || sk.c, '1', '0',
  q.p1, 3, 10, '【同伴·' || b.who || '】 与' || b.name || '同时上阵，战斗力提高10%',
  q.p2 || ',' || q.p3, 4, 20, '【战友】 与' || c.name || '、' || d.name || '同时上阵，小宇宙爆发率提高20%',
  10 + 2 * q.t, 0, 3, 10 + 2 * q.t, 0,
  10 + q.t, 1, 4 + q.id % 2, 20, 0,
  5 + q.t, CASE q.id % 3 WHEN 0 THEN 0 ELSE 1 END, CASE q.id % 3 WHEN 0 THEN 2 WHEN 1 THEN 1 ELSE 6 END,
    CASE q.id % 3 WHEN 0 THEN 1 ELSE 0 END, 0,
  0, 0, 0, 0, 0,
  0, 60 * q.t, 120 * q.t,
  CASE WHEN q.id <= 109 THEN '希腊神话中的神祇，拥有神之小宇宙。'
       WHEN q.id <= 114 THEN '穿上神圣衣的青铜圣斗士，小宇宙达到了神的领域。'
       WHEN q.id <= 121 THEN '海皇波塞冬麾下的海将军，守护海底神殿的支柱。'
       WHEN q.id <= 128 THEN '守护北欧仙宫的神斗士，为奥丁而战。'
       WHEN q.id <= 142 THEN '冥王哈迪斯麾下的冥斗士，宿有魔星之力。'
       WHEN q.id <= 154 THEN '守护圣域十二宫的黄金圣斗士，拥有第七感的小宇宙。'
       WHEN q.id <= 181 THEN '圣域的白银圣斗士，实力远胜青铜。'
       ELSE '守护雅典娜的青铜圣斗士，燃烧小宇宙创造奇迹。' END,
  '0', '0', '0', '0', '0',
  CASE WHEN q.t = 4 THEN CASE WHEN q.id <= 102 THEN 600 ELSE 300 END ELSE '' END
FROM q JOIN nm a ON a.id = q.id JOIN nm b ON b.id = q.p1 JOIN nm c ON c.id = q.p2
  JOIN nm d ON d.id = q.p3 JOIN cn ON cn.id = q.cm
  JOIN sk ON sk.k = CASE WHEN q.id BETWEEN 110 AND 114 THEN q.id - 98
    WHEN q.id BETWEEN 182 AND 186 THEN q.id - 170 ELSE q.id % 12 END;

-- Minions 200 + 10*type + 1..6 (mission enemies and drops) and the reward cards
-- 301-304 (mission drops, the shop's commonest draw): card_base 0, no cloth, no bond.
INSERT INTO origin_sds
WITH RECURSIVE n(id) AS (SELECT 211 UNION ALL SELECT id + 1 FROM n WHERE id < 246),
m(id, t, name, detail) AS (
  SELECT id, id / 10 - 20,
    json_extract('["骷髅兵","黑暗圣斗士","海斗士","冥斗士"]', '$[' || (id / 10 - 21) || ']')
      || '·' || substr('甲乙丙丁戊己', id % 10, 1), '与圣域为敌的杂兵。'
  FROM n WHERE id % 10 BETWEEN 1 AND 6
  UNION ALL VALUES (301, 2, '邪恶使徒', '战斗中获得的奖励卡牌。'),
    (302, 2, '圣域骑士', '战斗中获得的奖励卡牌。'),
    (303, 3, '邪神使徒', '战斗中获得的稀有奖励卡牌。'),
    (304, 3, '圣殿骑士', '战斗中获得的稀有奖励卡牌。'))
SELECT id, id, t, '0', name, '1', '0', 50 * t, 80 * t, 30, 200, 80, 100, 90, '0', '0',
  '0', '', '【突击】 必杀技，发动时造成额外伤害', 'skill_1', '全力-突-击', '1', '0',
  '', '0', '0', '', '', '0', '0', '',
  10, 0, 3, 5, 0, 5, 0, 4, 10, 0, 5, 0, 5, 10, 0, 0, 0, 0, 0, 0,
  0, 60 * t, 120 * t, detail, '0', '0', '0', '0', '0', ''
FROM m;

-- The cloth catalog.
INSERT INTO origin_sy SELECT id, id, t, base, name, '1',
  CASE t WHEN 4 THEN 70 WHEN 3 THEN 50 WHEN 2 THEN 35 ELSE 20 END + id % 5 * 2,
  '0', '0', m, content, '0', 90, 100 + 10 * t, 100, '0', 60 * t, 120 * t, '0', '0', '0',
  CASE WHEN t = 4 THEN CASE WHEN id <= 107 THEN 600 ELSE 300 END ELSE '' END
FROM cn;

COMMIT;
