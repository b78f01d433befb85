-- Seed of the 지누스 EMR stand-in (stubs/SqlServer, schema ginus_schema.sql): hospital 12345678,
-- dated from the day the stand-in starts so that today's lists find it.
-- Passwords: doctor1 / doctor1, nurse1 / nurse1, retired1 / 1234 (stored as MD5 hex).

INSERT INTO PNX.V_SIGN_LOGIN VALUES
    ('12345678', 'doctor1',  '김의사', '45f678b147fdf275c35b60bac2360984', 'IM', 'Y', '20000101', '99991231'),
    ('12345678', 'nurse1',   '이간호', 'af9fcaae911aabd0917681d6905561ff', 'GS', 'Y', '20000101', '99991231'),
    ('12345678', 'retired1', '박퇴직', '81dc9bdb52d04dc20036dbd8313ed055', 'IM', 'N', '20000101', '99991231');

INSERT INTO PNX.V_SIGN_DEPT VALUES
    ('12345678', 'IM', '내과', '20000101', '99991231'),
    ('12345678', 'GS', '일반외과', '20000101', '99991231'),
    ('12345678', 'OS', '정형외과', '20000101', '20100101');

INSERT INTO PNX.V_SIGN_WARD VALUES
    ('12345678', '51', '5병동', '20000101', '99991231'),
    ('12345678', '61', '6병동', '20000101', '99991231');

INSERT INTO PNX.V_SIGN_DR VALUES
    ('12345678', 'D001', '김의사', '20000101', '99991231'),
    ('12345678', 'D002', '최외과', '20000101', '99991231');

INSERT INTO PNX.V_SIGN_PDO VALUES
    ('12345678', '00000001', '홍길동', '19800101', 'M', '44', '8001011000001', '서울시 중구', '010-1111-2222', '02-111-2222', 'hong@example.com',
        'IM', '', '김의사', strftime('%Y%m%d', 'now', 'localtime'), '건강보험', '고혈압'),
    ('12345678', '00000002', '김영희', '19920315', 'F', '32', '9203152000002', '서울시 종로구', '010-3333-4444', '', '',
        'GS', '', '최외과', strftime('%Y%m%d', 'now', 'localtime'), '의료급여', '담석증'),
    ('12345678', '00000003', '박철수', '19650720', 'M', '59', '6507201000003', '부산시 동구', '010-5555-6666', '', '',
        'IM', '', '김의사', strftime('%Y%m%d', 'now', '-1 day', 'localtime'), '건강보험', '당뇨');

INSERT INTO PNX.V_SIGN_PDI VALUES
    ('12345678', '00000004', '최민수', '19701105', 'M', '54', '7011051000004', '인천시 남구', '010-7777-8888', '', '',
        'GS', '51', '501', '최외과', strftime('%Y%m%d', 'now', '-3 days', 'localtime'), strftime('%Y%m%d', 'now', '+7 days', 'localtime'), '건강보험', '충수염'),
    ('12345678', '00000005', '정수진', '19881225', 'F', '36', '8812252000005', '대전시 서구', '010-9999-0000', '', '',
        'IM', '61', '602', '김의사', strftime('%Y%m%d', 'now', '-30 days', 'localtime'), strftime('%Y%m%d', 'now', '-20 days', 'localtime'), '건강보험', '폐렴');

INSERT INTO PNX.V_SIGN_OPS VALUES
    ('12345678', '00000004', '최민수', '19701105', 'M', '54', '7011051000004', '인천시 남구', '010-7777-8888', '', '',
        'GS', '51', '최외과', strftime('%Y%m%d', 'now', 'localtime'), strftime('%Y%m%d', 'now', '-1 day', 'localtime'), '충수절제술', 'I', 'Y', '건강보험', '충수염'),
    ('12345678', '00000002', '김영희', '19920315', 'F', '32', '9203152000002', '서울시 종로구', '010-3333-4444', '', '',
        'GS', '', '최외과', strftime('%Y%m%d', 'now', 'localtime'), strftime('%Y%m%d', 'now', 'localtime'), '복강경 담낭절제술', 'O', 'Y', '의료급여', '담석증'),
    ('12345678', '00000001', '홍길동', '19800101', 'M', '44', '8001011000001', '서울시 중구', '010-1111-2222', '', '',
        'GS', '', '최외과', strftime('%Y%m%d', 'now', 'localtime'), strftime('%Y%m%d', 'now', 'localtime'), '탈장교정술', 'O', 'C', '건강보험', '서혜부 탈장');

-- A two-page form signed today for 홍길동; the sign list shows its first page.
INSERT INTO PNX.SIGN_DETAIL
    SELECT '12345678', '1001', d, '00000001', 'IM', substr(d, 3, 2), 1,
        '\\emr\sign\00000001\IM\1001\12345678_00000001_홍길동_외래_IM_' || d || '_1001_doctor1_' || d || '090000_' || page || '.jpg',
        '수술 동의서', '홍길동', '외래', substr(d, 1, 4) || '-' || substr(d, 5, 2) || '-' || substr(d, 7, 2), '김의사', '09:00:00', 'Y', d, d, 'doctor1'
    FROM (SELECT strftime('%Y%m%d', 'now', 'localtime') AS d), (SELECT '00' AS page UNION ALL SELECT '01');

INSERT INTO PNX.MOSSCANM VALUES ('12345678', '1001', '00000001', 1);

INSERT INTO PNX.PMCPTBSM VALUES
    ('12345678', '00000001', 'N'), ('12345678', '00000002', 'N'), ('12345678', '00000003', 'N'),
    ('12345678', '00000004', 'N'), ('12345678', '00000005', 'N');

INSERT INTO PNX.SIGN_LIST VALUES
    ('12345678', '1001', '수술 동의서', 'Y'),
    ('12345678', '1002', '개인정보 수집 이용 동의서', 'Y');
