-- The tables that DataAccess.InsertInvoice writes: one receipt_header row per invoice, one
-- receipt_detail row per line.
CREATE TABLE receipt_header (
    id INT IDENTITY(1,1) PRIMARY KEY,
    ip NVARCHAR(50),
    serial_no INT,
    receipt_no INT,
    receipt_time DATETIME,
    gorfeh_name NVARCHAR(50),
    workstation_number INT,
    user_name NVARCHAR(50),
    invoice_type TINYINT,
    [discount] INT,
    [total_amounts] INT,
    [total_weights] INT,
    [total_items] INT,
    [total_tax] INT,
    [tax] TINYINT,
    total_item_from_plu TINYINT
)
GO
CREATE TABLE receipt_detail (
    id INT IDENTITY(1,1) PRIMARY KEY,
    receipt_header_id INT,
    row_no INT,
    product_id INT,
    name NVARCHAR(29),
    price INT,
    discount INT,
    total_discount INT,
    plu_tax INT,
    total_detail_tax INT,
    weight_quantity INT,
    unit CHAR(1),
    total_price INT
)
GO
