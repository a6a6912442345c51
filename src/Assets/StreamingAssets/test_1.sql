-- test_1.db (BeanPlayer.NameDB of player "test_1"): the player's own cards, stones,
-- missions and arena. The build runs `cat card_tables.sql test_1.sql | sqlite3 assets/test_1.db`.
-- Every column but guid is TEXT (the game quotes every value, reads with GetString).
-- origin_sds / origin_sy: card_tables.sql; a new player starts with no card.
BEGIN;

-- Stones: id = 5 * (level - 1) + kind + 1, kind = target = Consts.type_qhs index;
-- card_type by level as BeanComCol groups them; rate (percent) grows with the level;
-- count = owned (free + equipped).
CREATE TABLE origin_qhs (guid INTEGER PRIMARY KEY AUTOINCREMENT, id TEXT, card_type TEXT,
  name TEXT, target TEXT, rate TEXT, count TEXT);
INSERT INTO origin_qhs
WITH RECURSIVE n(id) AS (SELECT 1 UNION ALL SELECT id + 1 FROM n WHERE id < 50)
SELECT id, id, CASE WHEN id <= 15 THEN 1 WHEN id <= 30 THEN 2 WHEN id <= 45 THEN 3 ELSE 4 END,
  substr('一二三四五六七八九十', (id - 1) / 5 + 1, 1) || '级'
    || json_extract('["最小战力","最大战力","战力","小宇宙爆发","小宇宙伤害"]', '$[' || ((id - 1) % 5) || ']') || '石',
  (id - 1) % 5, ((id - 1) / 5 + 1) * CASE WHEN (id - 1) % 5 < 3 THEN 3 ELSE 5 END, '0'
FROM n;

-- Chapters (id) and their missions (id = the chapter's id, listed by guid): mission k
-- of chapter c fights k + c - 1 enemies of level 2c; the last one has the boss.
-- Enemy power comes from damage / 8 (FightController.missionEasier), so the first
-- mission (one enemy) is won by a starter card alone.
CREATE TABLE mission_menu (guid INTEGER PRIMARY KEY AUTOINCREMENT, id TEXT, name TEXT, state TEXT);
CREATE TABLE mission (guid INTEGER PRIMARY KEY AUTOINCREMENT, id TEXT, name TEXT, state TEXT,
  boss TEXT, count TEXT, damage TEXT, bf_rate TEXT, bf_up TEXT);
CREATE TEMP TABLE ch AS SELECT key + 1 AS c, json_extract(value, '$[0]') AS name,
  json_extract(value, '$[1]') AS boss, json_extract(value, '$[2]') AS missions
FROM json_each('[
["银河战争", 186, ["初战独角兽","天龙的庐山升龙霸","冰河来袭","凤凰的挑战"]],
["白银圣斗士", 155, ["蜥蜴座的刺客","乌鸦的阴谋","美杜莎之盾","天琴座的琴声"]],
["十二宫之战", 145, ["白羊宫","处女宫","天蝎宫","教皇厅"]],
["海皇篇", 115, ["北大西洋柱","南太平洋柱","南冰洋柱","海皇神殿"]],
["冥王篇", 129, ["冥界第一狱","叹息之墙","朱狄加","极乐净土"]]]');
INSERT INTO mission_menu SELECT NULL, c, name, '0' FROM ch ORDER BY c;
INSERT INTO mission
WITH RECURSIVE k(k) AS (SELECT 1 UNION ALL SELECT k + 1 FROM k WHERE k < 4)
SELECT NULL, c, json_extract(missions, '$[' || (k - 1) || ']'), '0',
  CASE k WHEN 4 THEN boss ELSE 0 END, k + c - 1, c * c * (60 + 20 * k), c + 1, 10 + 10 * c
FROM ch, k ORDER BY c, k;

-- Arena stages: id = the cloth it drops, boss_id = a role wearing its matching cloth.
-- A stage at guid g fights min(10, 95 - g) enemies of level 2 * (95 - g) (damage / 2),
-- so the highest guid (94, shown first) is the easiest.
CREATE TABLE arena (guid INTEGER PRIMARY KEY AUTOINCREMENT, id TEXT, name TEXT, status TEXT,
  boss_id TEXT, damage TEXT, bf_rate TEXT, bf_up TEXT, type TEXT, rate TEXT, count TEXT);
INSERT INTO arena VALUES
  (89, '97', '海皇的试炼', '0', '97', '2400', '7', '60', '4', '1', '1'),
  (90, '125', '狮子宫的试炼', '0', '147', '1400', '6', '50', '3', '5', '1'),
  (91, '166', '天兔座的试炼', '0', '173', '800', '5', '40', '2', '300', '1'),
  (92, '159', '猎犬座的试炼', '0', '166', '500', '4', '30', '2', '300', '1'),
  (93, '177', '白鸟座的试炼', '0', '184', '260', '3', '20', '1', '500', '1'),
  (94, '175', '天马座的试炼', '0', '182', '120', '2', '10', '1', '500', '1');

COMMIT;
