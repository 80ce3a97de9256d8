-- A stand-in for the back office web API: the temp tables that upload mode fills, made at start
-- where missing. Columns are named as a store's item.db names them, plus the three the server fills.
create table if not exists t_bd_item_cls_temp1 (item_clsno text, item_clsname text, cls_parent text, source_branchno text, upload_date text, time_stamp text);
create table if not exists t_bd_item_brand_temp1 (item_brand text, item_brandname text, source_branchno text, upload_date text, time_stamp text);
create table if not exists t_bd_item_info_temp1 (item_no text, item_name text, item_clsno text, item_brand text, unit_no text, price numeric, sale_price numeric, source_branchno text, upload_date text, time_stamp text);
create table if not exists t_rm_vip_type_temp1 (type_id text, type_name text, discount numeric, source_branchno text, upload_date text, time_stamp text);
create table if not exists t_rm_vip_info_temp1 (card_id text, vip_name text, mobile text, type_id text, source_branchno text, upload_date text, time_stamp text);
create table if not exists t_pc_branch_price_temp1 (branch_no text, item_no text, sale_price numeric, source_branchno text, upload_date text, time_stamp text);
