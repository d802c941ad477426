-- CalbeVo's database: scale groups, scales, items, and the receipts the scales send.
CREATE TABLE scale_group (
    id INT IDENTITY(1,1) PRIMARY KEY,
    group_nam NVARCHAR(50)
)
GO
-- scale_type: 0 radin, 1 MKII
CREATE TABLE scale (
    id INT IDENTITY(1,1) PRIMARY KEY,
    scale_no INT,
    scale_ip NVARCHAR(20),
    group_id INT,
    scale_type INT
)
GO
-- utype: 0 weight, 1 count
CREATE TABLE kala (
    id INT IDENTITY(1,1) PRIMARY KEY,
    name NVARCHAR(50),
    barcod NVARCHAR(20),
    Directkey INT,
    price INT,
    utype INT,
    group_id INT
)
GO
CREATE TABLE radin_recipt (
    id INT IDENTITY(1,1) PRIMARY KEY,
    ip NVARCHAR(20),
    dat NVARCHAR(20),
    tim DATETIME,
    invoiceno NVARCHAR(20),
    sn INT
)
GO
-- id is the receipt's id in radin_recipt
CREATE TABLE radin_recipt_detail (
    detail_id INT IDENTITY(1,1) PRIMARY KEY,
    id INT,
    item_no INT,
    nam NVARCHAR(50),
    fi INT,
    totalprice INT,
    pluid INT,
    discount INT,
    unit INT,
    Weight_quantity FLOAT
)
GO
CREATE PROCEDURE radin_scale
    @st INT,
    @group_id INT = NULL,
    @group_nam NVARCHAR(50) = NULL,
    @scale_no INT = NULL,
    @scale_ip NVARCHAR(20) = NULL,
    @scale_type INT = NULL,
    @name NVARCHAR(50) = NULL,
    @barcod NVARCHAR(20) = NULL,
    @Directkey INT = NULL,
    @price INT = NULL,
    @utype INT = NULL
AS
BEGIN
    -- the groups
    IF @st = 6
    BEGIN
        SELECT id, group_nam FROM scale_group ORDER BY id
    END
    -- add a group
    IF @st = 7
    BEGIN
        INSERT INTO scale_group (group_nam) VALUES (@group_nam)
    END
    -- a group's scales
    IF @st = 13
    BEGIN
        SELECT scale_no, scale_ip, scale_type FROM scale WHERE group_id = @group_id ORDER BY scale_no
    END
    -- a group's items, then those priced 0, then those whose direct key repeats
    IF @st = 14
    BEGIN
        SELECT id AS Code, name, barcod, Directkey, price, utype FROM kala WHERE group_id = @group_id ORDER BY Directkey
        SELECT id, name, price FROM kala WHERE group_id = @group_id AND price = 0
        SELECT id, name, Directkey FROM kala WHERE group_id = @group_id
            AND Directkey IN (SELECT Directkey FROM kala WHERE group_id = @group_id GROUP BY Directkey HAVING COUNT(*) > 1)
    END
    -- all scales
    IF @st = 15
    BEGIN
        SELECT s.id, s.scale_no, s.scale_ip, g.group_nam, s.scale_type
        FROM scale s LEFT JOIN scale_group g ON g.id = s.group_id ORDER BY s.scale_no
    END
    -- add a scale
    IF @st = 16
    BEGIN
        INSERT INTO scale (scale_no, scale_ip, group_id, scale_type) VALUES (@scale_no, @scale_ip, @group_id, @scale_type)
    END
    -- add an item
    IF @st = 17
    BEGIN
        INSERT INTO kala (name, barcod, Directkey, price, utype, group_id) VALUES (@name, @barcod, @Directkey, @price, @utype, @group_id)
    END
    -- all items
    IF @st = 18
    BEGIN
        SELECT k.id, k.name, k.barcod, k.Directkey, k.price, k.utype, g.group_nam
        FROM kala k LEFT JOIN scale_group g ON g.id = k.group_id ORDER BY k.id
    END
    -- a group's radin scales (as scale_send_data.GetScales reads them), then its MKII scales
    IF @st = 28
    BEGIN
        SELECT scale_no AS ExMasterAddress, scale_ip AS ExIpAddress, 3000 AS ExReceptionPortRx, 3000 AS ExSendPortTx
        FROM scale WHERE group_id = @group_id AND scale_type = 0 ORDER BY scale_no
        SELECT scale_no, scale_ip FROM scale WHERE group_id = @group_id AND scale_type = 1 ORDER BY scale_no
    END
    -- all MKII scales
    IF @st = 29
    BEGIN
        SELECT scale_ip, scale_no FROM scale WHERE scale_type = 1 ORDER BY scale_no
    END
    -- a group's items without barcode, then with a non-numeric one, then with a negative one
    IF @st = 31
    BEGIN
        SELECT id, name, barcod FROM kala WHERE group_id = @group_id AND (barcod IS NULL OR barcod = '')
        SELECT id, name, barcod FROM kala WHERE group_id = @group_id AND barcod <> '' AND ISNUMERIC(barcod) = 0
        SELECT id, name, barcod FROM kala WHERE group_id = @group_id
            AND CASE WHEN ISNUMERIC(barcod) = 1 THEN CAST(barcod AS FLOAT) ELSE 0 END < 0
    END
END
GO
CREATE PROCEDURE save_radin
    @st INT,
    @ip NVARCHAR(20) = NULL,
    @dat NVARCHAR(20) = NULL,
    @tim DATETIME = NULL,
    @invoiceno NVARCHAR(20) = NULL,
    @sn INT = NULL,
    @id INT = NULL OUTPUT,
    @nam NVARCHAR(50) = NULL,
    @fi INT = NULL,
    @item_no INT = NULL,
    @totalprice INT = NULL,
    @pluid INT = NULL,
    @discount INT = NULL,
    @unit INT = NULL,
    @Weight_quantity FLOAT = NULL
AS
BEGIN
    -- a receipt
    IF @st = 1
    BEGIN
        INSERT INTO radin_recipt (ip, dat, tim, invoiceno, sn) VALUES (@ip, @dat, @tim, @invoiceno, @sn)
        SET @id = SCOPE_IDENTITY()
    END
    -- a line of receipt @id
    IF @st = 2
    BEGIN
        INSERT INTO radin_recipt_detail (id, item_no, nam, fi, totalprice, pluid, discount, unit, Weight_quantity)
        VALUES (@id, @item_no, @nam, @fi, @totalprice, @pluid, @discount, @unit, @Weight_quantity)
    END
END
GO
