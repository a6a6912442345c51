-- The card tables of both databases (sds_origin.db: the catalogs; test_1.db: the
-- player's cards). The build reads this file before each database's own file.
-- Every column but guid is TEXT; the column order is that of BeanRole.ToString() /
-- BeanSy.ToString(), with which the game inserts the rows.
CREATE TABLE origin_sds (guid INTEGER PRIMARY KEY AUTOINCREMENT, id TEXT, card_type TEXT,
  card_base TEXT, name TEXT, lv TEXT, star TEXT, damage_min TEXT, damage_max TEXT,
  bf_rate TEXT, bf_up TEXT, quality_min TEXT, quality_max TEXT, quality_curr TEXT,
  up_sy_type TEXT, up_sy_rate TEXT, cloth_match TEXT, cloth_content TEXT, skill TEXT,
  skill_id TEXT, skill_name TEXT, skill_lv TEXT, skill_used TEXT,
  part_who_1 TEXT, part_which_1 TEXT, part_how_1 TEXT, part_what_1 TEXT,
  part_who_2 TEXT, part_which_2 TEXT, part_how_2 TEXT, part_what_2 TEXT,
  feel_6_rate TEXT, feel_6_who TEXT, feel_6_what TEXT, feel_6_how TEXT, feel_6_get TEXT,
  feel_7_rate TEXT, feel_7_who TEXT, feel_7_what TEXT, feel_7_how TEXT, feel_7_get TEXT,
  feel_8_rate TEXT, feel_8_who TEXT, feel_8_what TEXT, feel_8_how TEXT, feel_8_get TEXT,
  feel_9_rate TEXT, feel_9_who TEXT, feel_9_what TEXT, feel_9_how TEXT, feel_9_get TEXT,
  exp TEXT, exp_now TEXT, coin_now TEXT, detail TEXT, get TEXT, equipe TEXT,
  equipe_sy TEXT, equipe_qhs TEXT, player_id TEXT, cost TEXT);

CREATE TABLE origin_sy (guid INTEGER PRIMARY KEY AUTOINCREMENT, id TEXT, card_type TEXT,
  card_base TEXT, name TEXT, lv TEXT, damage TEXT, up_type TEXT, up_rate TEXT, match TEXT,
  cloth_content TEXT, star TEXT, quality_min TEXT, quality_max TEXT, quality_curr TEXT,
  exp TEXT, exp_now TEXT, coin_now TEXT, get TEXT, equipe TEXT, player_id TEXT, cost TEXT);
