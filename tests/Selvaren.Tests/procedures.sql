CREATE TABLE item (id INT IDENTITY(1,1) PRIMARY KEY, name NVARCHAR(50), price INT)
GO
CREATE PROCEDURE item_proc @st INT, @name NVARCHAR(50) = N'', @price INT = -1, @id INT = NULL OUTPUT
AS
BEGIN
    IF @st = 1
    BEGIN
        INSERT INTO item (name, price) VALUES (@name, @price)
        SET @id = SCOPE_IDENTITY()
    END
    IF @st = 2
    BEGIN
        SELECT id, name, price FROM item ORDER BY id
        SELECT name FROM item WHERE price = 0;
        SELECT name FROM item WHERE ISNUMERIC(name) = 1 AND price <> 0
    END
END
GO
